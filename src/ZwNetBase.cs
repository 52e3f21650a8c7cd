using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;

namespace GarreBex
{
    /// <summary>
    /// Host services that the ribbon's controls share: the command line and the colour dialog.
    /// </summary>
    public static class ZwNetBase
    {
        /// <summary>
        /// Sends the string as given to the active document's command line; nothing is sent when
        /// no drawing is open.
        /// </summary>
        public static void ExecuteCommand ( string command )
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if ( null != doc )
            {
                doc.SendStringToExecute ( command, true, false, false );
            }
        }

        /// <summary>
        /// Opens the host's colour dialog at the colour; ByLayer and ByBlock are offered only when
        /// bIncludeByBlockByLayer is set. Returns the colour picked, or null when cancelled.
        /// </summary>
        public static Color GetColorFromColorDialog ( Color color, bool bIncludeByBlockByLayer )
        {
            ZwSoft.ZwCAD.Windows.ColorDialog dialog = new ZwSoft.ZwCAD.Windows.ColorDialog();
            dialog.Color = color;
            dialog.IncludeByBlockByLayer = bIncludeByBlockByLayer;
            if ( System.Windows.Forms.DialogResult.OK != dialog.ShowDialog() )
            {
                return null;
            }

            return dialog.Color;
        }
    }
}
