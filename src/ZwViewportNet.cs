/*
 * Provides the viewport-layout choices for a picker and whether that picker should be enabled.
 * GetAllVpInfo builds ten entries, each pairing a localized name and a 16x16 icon with a -VPORTS
 * command string. EnableofVpBox reports the current drawing's TileMode.
 */
using System.Collections.Generic;

using ZwRibbonBase;

using ZwSoft.ZwCAD.ApplicationServices;

namespace GarreBex
{
    public class ZwViewportNet
    {
        public ZwViewportNet()
        {
        }

        public List<ViewportListInfo> GetAllVpInfo()
        {
            var list = new List<ViewportListInfo>();

            // Every multi-viewport command first runs _SI to return to a single viewport, so each
            // layout starts from one viewport rather than splitting the active one.
            list.Add(LoadViewport("ID_RB2120", "^C^C_-VPORTS _SI", "ZWRC_VPONE"));
            list.Add(LoadViewport("ID_RB2121", "^C^C_-VPORTS _SI ^C^C_-VPORTS _2 _V", "ZWRC_VPDOUBLEV"));
            list.Add(LoadViewport("ID_RB2122", "^C^C_-VPORTS _SI ^C^C_-VPORTS _2 _H", "ZWRC_VPDOUBLEH"));
            list.Add(LoadViewport("ID_RB2123", "^C^C_-VPORTS _SI ^C^C_-VPORTS _3 _R", "ZWRC_VPTHREER"));
            list.Add(LoadViewport("ID_RB2124", "^C^C_-VPORTS _SI ^C^C_-VPORTS _3 _L", "ZWRC_VPTHREEL"));
            list.Add(LoadViewport("ID_RB2125", "^C^C_-VPORTS _SI ^C^C_-VPORTS _3 _A", "ZWRC_VPTHREET"));
            list.Add(LoadViewport("ID_RB2126", "^C^C_-VPORTS _SI ^C^C_-VPORTS _3 _B", "ZWRC_VPTHREEB"));
            list.Add(LoadViewport("ID_RB2127", "^C^C_-VPORTS _SI ^C^C_-VPORTS _3 _V", "ZWRC_VPTHREEV"));
            list.Add(LoadViewport("ID_RB2128", "^C^C_-VPORTS _SI ^C^C_-VPORTS _3 _H", "ZWRC_VPTHREEH"));
            list.Add(LoadViewport("ID_RB2129", "^C^C_-VPORTS _SI ^C^C_-VPORTS _4 _E", "ZWRC_VPFOUREQ"));
            return list;
        }

        /// <summary>
        /// Because of the "as" cast, iImage is null when GetIcon returns something that is not an
        /// ImageSource.
        /// </summary>
        private ViewportListInfo LoadViewport(string sName, string sCmd, string sImage)
        {
            var newInfo = new ViewportListInfo();
            newInfo.sName = SupportResourceUtil.GetString(sName);
            newInfo.sCmd = sCmd;
            newInfo.iImage = SupportResourceUtil.GetIcon(sImage, new System.Drawing.Size(16, 16)) as System.Windows.Media.ImageSource;
            return newInfo;
        }

        /// <summary>
        /// Returns false when no drawing is open. Otherwise it returns true only while TileMode is
        /// set (model space), so the box is disabled on layout tabs.
        /// </summary>
        public bool EnableofVpBox()
        {
            //是否打开图纸
            var curDwg = ZwDocNet.CurDwg();
            if (curDwg == null)
                return false;

            var zcDoc = Application.DocumentManager.MdiActiveDocument;
            var db = zcDoc.Database;
            return db.TileMode;
        }
    }
}
