// Stand-in for the CAD host's Colors API: a colour given by index or by RGB. Only the seven
// standard index colours have their own RGB value here; the other indexes show as grey.
namespace ZwSoft.ZwCAD.Colors
{
    public enum ColorMethod
    {
        ByColor,
        ByAci
    }

    public class Color
    {
        private static readonly System.Drawing.Color[] s_StandardColors =
        {
            System.Drawing.Color.Black, System.Drawing.Color.Red, System.Drawing.Color.Yellow, System.Drawing.Color.Lime,
            System.Drawing.Color.Cyan, System.Drawing.Color.Blue, System.Drawing.Color.Magenta, System.Drawing.Color.White
        };

        private Color(short colorIndex, System.Drawing.Color colorValue)
        {
            ColorIndex = colorIndex;
            ColorValue = colorValue;
        }

        /// <summary>
        /// -1 for a colour given by RGB.
        /// </summary>
        public short ColorIndex { get; private set; }
        public System.Drawing.Color ColorValue { get; private set; }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            return new Color(-1, System.Drawing.Color.FromArgb(red, green, blue));
        }

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            bool bStandard = (0 <= colorIndex) && (colorIndex < s_StandardColors.Length);
            return new Color(colorIndex, bStandard ? s_StandardColors[colorIndex] : System.Drawing.Color.Gray);
        }
    }
}
