// Stand-in for the host's ribbon library: the item types that GarreBex fills for the ribbon's
// controls, the message centre it posts to, and its resources. Images are typed object; a string
// comes from Strings.txt and an image is a blank, transparent WPF image of the size asked, which
// Mono, having no WPF, can't load.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ZwRibbonBase
{
    public enum MsgType
    {
        RedoEnables,
        UndoEnables
    }

    public class LayerInfo
    {
        public object ObjectId { get; set; }
        public string LayerName { get; set; }
        public object LayerColor { get; set; }
        public bool IsSwitchOn { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public bool IsModified { get; set; }
        public bool IsLayFrozen { get; set; }
        /// <summary>
        /// Which state the ribbon changed: 0 on/off, 1 frozen, 2 locked, 4 colour, 5 frozen in the viewport.
        /// </summary>
        public int nIndex { get; set; }
    }

    public class FontMetaInfo
    {
        public object ObjectId { get; set; }
        public string sName { get; set; }
        public IntPtr bmpHandle { get; set; }
    }

    public class UCSInfo
    {
        public string szUcsName { get; set; }
        public int ucsFlag { get; set; }
    }

    public class ViewCoord
    {
        public int iType { get; set; }
        public string sName { get; set; }
        public object iImage { get; set; }
    }

    public class ZwViewListInfo
    {
        public string ViewName { get; set; }
        public int Flag { get; set; }
    }

    public class ViewportListInfo
    {
        public string sName { get; set; }
        public string sCmd { get; set; }
        public object iImage { get; set; }
    }

    /// <summary>
    /// Keeps every message it is sent, each as its five arguments, for the ribbon to read.
    /// </summary>
    public class CWpfMessageCenter
    {
        public List<object[]> SentMessages { get; } = new List<object[]>();

        public void SendMessage(object sender, object target, MsgType type, object param1, object param2)
        {
            SentMessages.Add(new object[] { sender, target, type, param1, param2 });
        }
    }

    public static class ZwWpfHelp
    {
        public static CWpfMessageCenter m_MsgCenter = new CWpfMessageCenter();
    }

    public static class SupportResourceUtil
    {
        private static Dictionary<string, string> s_Strings;

        /// <summary>
        /// The text of an id=text line of Strings.txt, or null for an id that is not there.
        /// </summary>
        public static string GetString(string id)
        {
            if (null == s_Strings)
            {
                s_Strings = new Dictionary<string, string>();
                using (StreamReader reader = new StreamReader(typeof(SupportResourceUtil).Assembly.GetManifestResourceStream("ZwRibbonBase.Strings.txt")))
                {
                    string line;
                    while (null != (line = reader.ReadLine()))
                    {
                        int equals = line.IndexOf('=');
                        if (equals > 0)
                        {
                            s_Strings[line.Substring(0, equals)] = line.Substring(equals + 1);
                        }
                    }
                }
            }

            string text;
            return s_Strings.TryGetValue(id, out text) ? text : null;
        }

        public static object GetBitmap(string name, Size size)
        {
            return BlankImage(size);
        }

        public static object GetIcon(string name, Size size)
        {
            return BlankImage(size);
        }

        private static object BlankImage(Size size)
        {
            int stride = size.Width * 4;
            return BitmapSource.Create(size.Width, size.Height, 96, 96, PixelFormats.Pbgra32, null, new byte[stride * size.Height], stride);
        }
    }
}
