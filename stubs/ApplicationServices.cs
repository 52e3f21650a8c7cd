// Stand-in for the CAD host's ApplicationServices API: the open documents, one table of system
// variables, and the host utilities that GarreBex calls, all in memory. Nothing is drawn: there is
// no screen, and a bitmap is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public static class Application
    {
        /// <summary>
        /// VIEWRES is the circle smoothness that Utilities.CircleSide answers.
        /// </summary>
        private static readonly Dictionary<string, object> s_Variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "TEXTSIZE", 2.5 },
            { "TILEMODE", (short)1 },
            { "UCSNAME", "" },
            { "WORLDUCS", (short)1 },
            { "VIEWRES", (short)1000 }
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object GetSystemVariable(string name)
        {
            object value;
            if (!s_Variables.TryGetValue(name, out value))
            {
                throw new Runtime.Exception("eInvalidInput");
            }

            return value;
        }

        /// <summary>
        /// The value is stored in the variable's own type, so TILEMODE stays a short.
        /// </summary>
        public static void SetSystemVariable(string name, object value)
        {
            s_Variables[name] = Convert.ChangeType(value, GetSystemVariable(name).GetType());
        }
    }

    public class DocumentCollection
    {
        /// <summary>
        /// Null while no drawing is open.
        /// </summary>
        public Document MdiActiveDocument { get; set; }
    }

    /// <summary>
    /// An open drawing with its own editor, and the undo and redo lists that the host keeps for it.
    /// </summary>
    public class Document
    {
        public Database Database { get; } = new Database();
        public Editor Editor { get; } = new Editor();
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        /// <summary>
        /// The strings given to the command line, in the order they were sent.
        /// </summary>
        public List<string> SentCommands { get; } = new List<string>();
        public List<MgdUndoCommandInfo> UndoCommands { get; } = new List<MgdUndoCommandInfo>();
        public List<MgdUndoCommandInfo> RedoCommands { get; } = new List<MgdUndoCommandInfo>();

        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            SentCommands.Add(command);
        }
    }

    public class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One entry of the undo or redo list.
    /// </summary>
    public class MgdUndoCommandInfo
    {
        public string CommandName { get; set; }
    }

    public static class Utilities
    {
        private static readonly Dictionary<IntPtr, Bitmap> s_Bitmaps = new Dictionary<IntPtr, Bitmap>();
        private static int s_LastBitmap;

        private static Document ActiveDocument
        {
            get { return Application.DocumentManager.MdiActiveDocument; }
        }

        public static int CircleSide()
        {
            return Convert.ToInt32(Application.GetSystemVariable("VIEWRES"));
        }

        /// <summary>
        /// The stand-in has no layer filters, so this is every layer of the drawing.
        /// </summary>
        public static ObjectIdCollection GetCurrentFilteredLayerList(Database db)
        {
            ObjectIdCollection layerIds = new ObjectIdCollection();
            foreach (ObjectId layerId in (LayerTable)db.LayerTableId.Open(OpenMode.ForRead))
            {
                layerIds.Add(layerId);
            }

            return layerIds;
        }

        public static void RegenLayers(ObjectId[] layerIds, int mode)
        {
        }

        public static bool IsUndoAvailable()
        {
            return (null != ActiveDocument) && (ActiveDocument.UndoCommands.Count > 0);
        }

        public static bool IsMultiRedoAvailable()
        {
            return (null != ActiveDocument) && (ActiveDocument.RedoCommands.Count > 0);
        }

        public static List<MgdUndoCommandInfo> GetUndoCommandNames(int maxItems)
        {
            return (null == ActiveDocument) ? new List<MgdUndoCommandInfo>() : ActiveDocument.UndoCommands.Take(maxItems).ToList();
        }

        public static List<MgdUndoCommandInfo> GetRedoCommandNames(int maxItems)
        {
            return (null == ActiveDocument) ? new List<MgdUndoCommandInfo>() : ActiveDocument.RedoCommands.Take(maxItems).ToList();
        }

        /// <summary>
        /// Gives the handle of a blank placeholder bitmap, which stays alive until ReleaseBitmap.
        /// </summary>
        public static IntPtr DrawTextStyleBitmap(string textStyleName, string sampleText)
        {
            IntPtr handle = new IntPtr(++s_LastBitmap);
            s_Bitmaps.Add(handle, new Bitmap(64, 16));
            return handle;
        }

        public static void ReleaseBitmap(IntPtr handle)
        {
            Bitmap bitmap;
            if (s_Bitmaps.TryGetValue(handle, out bitmap))
            {
                bitmap.Dispose();
                s_Bitmaps.Remove(handle);
            }
        }

        public static int NumberofSavedUCS()
        {
            return (null == ActiveDocument) ? 0 : ((UcsTable)ActiveDocument.Database.UcsTableId.Open(OpenMode.ForRead)).Count();
        }
    }
}
