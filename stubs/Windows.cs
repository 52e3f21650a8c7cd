// Stand-in for the CAD host's colour dialog: it shows Windows Forms' colour dialog instead, which
// offers no ByLayer or ByBlock choice, and answers the colour picked as an RGB colour.
using System.Windows.Forms;

namespace ZwSoft.ZwCAD.Windows
{
    public class ColorDialog
    {
        public Colors.Color Color { get; set; }
        public bool IncludeByBlockByLayer { get; set; }

        public DialogResult ShowDialog()
        {
            using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
            {
                if (null != Color)
                {
                    dialog.Color = Color.ColorValue;
                }

                DialogResult result = dialog.ShowDialog();
                if (DialogResult.OK == result)
                {
                    Color = Colors.Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                }

                return result;
            }
        }
    }
}
