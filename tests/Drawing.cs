using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Xunit;

// The host's state is static: the active document and the system variables.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarreBex.Tests
{
    /// <summary>
    /// Opens a new drawing in the stand-in host, as the user would before using the ribbon.
    /// </summary>
    internal static class Drawing
    {
        public static Document Open()
        {
            Document doc = new Document();
            Application.DocumentManager.MdiActiveDocument = doc;
            return doc;
        }

        public static ObjectId AddLayer(Document doc, string name, bool bLocked)
        {
            return doc.Database.Add(new LayerTableRecord { Name = name, IsLocked = bLocked });
        }

        public static void Select(Document doc, params ObjectId[] ids)
        {
            doc.Editor.SetImpliedSelection(ids);
        }
    }
}
