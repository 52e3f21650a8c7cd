// Stand-in for the CAD host's Internal API. The stand-in has no long transactions and no screen,
// so an object is never in a long transaction and there is nothing to focus or redraw.
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZwSoft.ZwCAD.Internal
{
    public static class Utils
    {
        public static bool IsObjectsNotInLongTrans(ObjectId objId)
        {
            return true;
        }

        /// <summary>
        /// True when the active drawing's pickfirst set holds objects.
        /// </summary>
        public static bool IsSelectObjectsInPickFirst()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            return (null != doc) && (PromptStatus.OK == doc.Editor.SelectImplied().Status);
        }

        public static void SetFocusToDwgView()
        {
        }

        public static void SynchZcadDisplay()
        {
        }
    }
}
