// Stand-in for the CAD host's EditorInput API: the editor's pickfirst set, current viewport and
// current view, in memory. There is no prompt and no screen.
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum PromptStatus
    {
        OK,
        Error
    }

    public class PromptSelectionResult
    {
        public PromptStatus Status { get; internal set; }
        public SelectionSet Value { get; internal set; }
    }

    public class SelectionSet
    {
        private readonly ObjectId[] m_Ids;

        private SelectionSet(ObjectId[] ids)
        {
            m_Ids = (ObjectId[])ids.Clone();
        }

        public static SelectionSet FromObjectIds(ObjectId[] ids)
        {
            return new SelectionSet(ids);
        }

        public int Count
        {
            get { return m_Ids.Length; }
        }

        public ObjectId[] GetObjectIds()
        {
            return (ObjectId[])m_Ids.Clone();
        }
    }

    public class Editor
    {
        private ObjectId[] m_ImpliedIds = new ObjectId[0];
        private ViewTableRecord m_CurrentView = new ViewTableRecord();

        /// <summary>
        /// Null when the drawing has no current layout viewport.
        /// </summary>
        public ObjectId CurrentViewportObjectId { get; set; }

        /// <summary>
        /// The pickfirst set; an empty one answers Error, as the host does.
        /// </summary>
        public PromptSelectionResult SelectImplied()
        {
            PromptSelectionResult result = new PromptSelectionResult();
            result.Status = (m_ImpliedIds.Length > 0) ? PromptStatus.OK : PromptStatus.Error;
            result.Value = (PromptStatus.OK == result.Status) ? SelectionSet.FromObjectIds(m_ImpliedIds) : null;
            return result;
        }

        public void SetImpliedSelection(ObjectId[] ids)
        {
            m_ImpliedIds = (ObjectId[])ids.Clone();
        }

        /// <summary>
        /// Null empties the pickfirst set.
        /// </summary>
        public void SetImpliedSelection(SelectionSet selectionSet)
        {
            m_ImpliedIds = (null == selectionSet) ? new ObjectId[0] : selectionSet.GetObjectIds();
        }

        public ViewTableRecord GetCurrentView()
        {
            return m_CurrentView;
        }

        public void SetCurrentView(ViewTableRecord view)
        {
            m_CurrentView = view;
        }
    }
}
