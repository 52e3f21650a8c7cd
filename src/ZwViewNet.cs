/*
 * Supplies the entries for a view picker, reports the current view and switches views. The
 * constructor rebuilds the static ViewList of twelve presets and copies flags 0 to 9 into
 * ViewListDef. GetViewofModelSpace and GetViewofPaperSpace read the current drawing's view table
 * into ViewListofMS (flag 10) and ViewListofPS (flag 11). GetCurViewInfo maps an unnamed current
 * view to a ViewListDef entry by orientation and looks up a named view in one of those two lists,
 * so they must be filled first. SetCurView sends a preset -VIEW command for flags 0 to 9 and
 * otherwise restores a view by name.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ZwRibbonBase;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace GarreBex
{
    public class ZwViewNet
    {
        /// <summary>
        /// Static and shared by every instance, and rebuilt by each constructor call. Entries 10
        /// and 11 are loaded here but are filtered out of ViewListDef.
        /// </summary>
        public static Dictionary<int, ViewCoord> ViewList = new Dictionary<int, ViewCoord>();

        /// <summary>
        /// Filled only by GetViewofModelSpace. GetCurViewInfo searches it for named model-space
        /// views and finds nothing if it has not been filled.
        /// </summary>
        public List<ZwViewListInfo> ViewListofMS = new List<ZwViewListInfo>();//当前视图各个模型空间视图
        /// <summary>
        /// Filled only by GetViewofPaperSpace and searched by GetCurViewInfo for named paper-space
        /// views.
        /// </summary>
        public List<ZwViewListInfo> ViewListofPS = new List<ZwViewListInfo>();//当前视图的各个图纸空间视图
        /// <summary>
        /// Holds ten presets whose position equals their flag. GetCurViewInfo indexes it directly.
        /// </summary>
        public List<ZwViewListInfo> ViewListDef = new List<ZwViewListInfo>();//默认视图
        ViewFlags flag;//视图标志
        public ZwViewListInfo Viewinfo = new ZwViewListInfo();
        public bool NeedSetCurSel = true;

        // 设置标记        
        private enum ViewFlags
        {
            None = 0, // 未设置
            Init = 1, // 初始化
            Refresh = 2 // 刷新
        }

        public ZwViewNet()
        {
            GetDedualtView();
        }

        private static ViewCoord GetViewCoord(string sName, string sImage, int flag)
        {
            var newOne = new ViewCoord();
            newOne.iType = flag;
            newOne.sName = SupportResourceUtil.GetString(sName);
            newOne.iImage = SupportResourceUtil.GetBitmap(sImage, new System.Drawing.Size(32, 32)) as System.Windows.Media.ImageSource;
            return newOne;
        }

        /// <summary>
        /// Clears before adding, so repeated loads do not fail on duplicate keys. Keys 0 to 9
        /// follow the preset order used by SetCurView, from Top through the NW isometric view.
        /// </summary>
        public static void LoadViewList()
        {
            ViewList.Clear();
            ViewList.Add(0, GetViewCoord("ID_RB1913", "ZWRC_VIETOP", 0));
            ViewList.Add(1, GetViewCoord("ID_RB1903", "ZWRC_VIEBOT", 1));
            ViewList.Add(2, GetViewCoord("ID_RB1905", "ZWRC_VIELEF", 2));
            ViewList.Add(3, GetViewCoord("ID_RB1908", "ZWRC_VIERIG", 3));
            ViewList.Add(4, GetViewCoord("ID_RB1904", "ZWRC_VIEFRO", 4));
            ViewList.Add(5, GetViewCoord("ID_RB1902", "ZWRC_VIEBAC", 5));
            ViewList.Add(6, GetViewCoord("ID_RB1911", "ZWRC_VIESWI", 6));
            ViewList.Add(7, GetViewCoord("ID_RB1909", "ZWRC_VIESEI", 7));
            ViewList.Add(8, GetViewCoord("ID_RB1906", "ZWRC_VIENEI", 8));
            ViewList.Add(9, GetViewCoord("ID_RB1907", "ZWRC_VIENWI", 9));
            ViewList.Add(10, GetViewCoord("ID_RB1907", "ZWRC_UCSVIE", 10));
            ViewList.Add(11, GetViewCoord("ID_RB1907", "ZWRC_LAYNEW", 11));
        }

        /// <summary>
        /// Clears the list first, so repeated calls leave exactly the current presets.
        /// </summary>
        public List<ZwViewListInfo> GetDedualtView()
        {
            ViewListDef.Clear();

            LoadViewList();
            foreach (var item in ViewList)
            {
                var newInfo = new ZwViewListInfo();
                newInfo.ViewName = item.Value.sName;
                newInfo.Flag = item.Value.iType;
                // Drops flags 10 and 11, leaving ten entries in which each flag equals its index.
                // Both SetCurView and GetCurViewInfo rely on that.
                if (0 <= newInfo.Flag && newInfo.Flag < 10)
                    ViewListDef.Add(newInfo);
            }

            return ViewListDef;
        }

        /// <summary>
        /// Returns the list empty when no drawing is open or the table cannot be opened. A failing
        /// record is skipped without stopping the loop.
        /// </summary>
        public List<ZwViewListInfo> GetViewofModelSpace()
        {
            ViewListofMS.Clear();

            var db = ZwDocNet.CurDwg();
            if (db == null)
                return ViewListofMS;

            ViewTable tbl = null;
            try
            {
                // The table stays open for read during enumeration and is closed in the outer
                // finally.
                var my_DbObj = db.ViewTableId.Open(OpenMode.ForRead);
                if (null == my_DbObj)
                    return ViewListofMS;

                tbl = my_DbObj as ViewTable;
                if (null == tbl)
                {
                    // tbl is null on this path, so the finally block would not close this object;
                    // it is closed here instead.
                    my_DbObj.Close();
                    return ViewListofMS;
                }

                foreach (var objId in tbl)
                {
                    ViewTableRecord viewRecord = null;
                    try
                    {
                        // Each record is opened separately, and the inner finally closes it even
                        // if reading its properties throws.
                        var dbObj = objId.Open(OpenMode.ForRead);
                        if (null == dbObj)
                            continue;

                        viewRecord = dbObj as ViewTableRecord;
                        if (null == viewRecord)
                        {
                            dbObj.Close();
                            continue;
                        }

                        var newInfo = new ZwViewListInfo();
                        //进行判断，此为模型空间
                        if (!viewRecord.IsPaperspaceView)
                        {
                            newInfo.ViewName = viewRecord.Name;
                            // Flag 10 is outside SetCurView's preset range, so selecting this
                            // entry restores the view by name.
                            newInfo.Flag = 10;
                            ViewListofMS.Add(newInfo);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (null != viewRecord)
                            viewRecord.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != tbl)
                    tbl.Close();
            }

            return ViewListofMS;
        }

        //图纸空间
        public List<ZwViewListInfo> GetViewofPaperSpace()
        {
            ViewListofPS.Clear();

            var db = ZwDocNet.CurDwg();
            if (db == null)
                return ViewListofPS;

            ViewTable tbl = null;
            try
            {
                var my_DbObj = db.ViewTableId.Open(OpenMode.ForRead);
                if (null == my_DbObj)
                    return ViewListofPS;

                tbl = my_DbObj as ViewTable;
                if (null == tbl)
                {
                    my_DbObj.Close();
                    return ViewListofPS;
                }

                foreach (var objId in tbl)
                {
                    ViewTableRecord viewRecord = null;
                    try
                    {
                        var dbObj = objId.Open(OpenMode.ForRead);
                        if (null == dbObj)
                            continue;

                        viewRecord = dbObj as ViewTableRecord;
                        if (null == viewRecord)
                        {
                            dbObj.Close();
                            continue;
                        }

                        var newInfo = new ZwViewListInfo();
                        //进行判断，此为图纸空间
                        if (viewRecord.IsPaperspaceView)
                        {
                            newInfo.ViewName = viewRecord.Name;
                            // Flag 11 likewise makes SetCurView restore the view by name.
                            newInfo.Flag = 11;
                            ViewListofPS.Add(newInfo);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (null != viewRecord)
                            viewRecord.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != tbl)
                    tbl.Close();
            }

            return ViewListofPS;
        }

        //测试当前性空间
        public bool IsPaperSpaceofView()
        {
            // Returns false without reading TILEMODE when no drawing is open.
            var db = ZwDocNet.CurDwg();
            if (db == null)
                return false;

            var obj = Application.GetSystemVariable("TILEMODE");
            // TILEMODE 1 means model space, which gives false. Any other value, such as 0 on a
            // layout, gives true.
            var bPs = (short)obj == 1 ? false : true;
            return bPs;
        }

        /// <summary>
        /// Flags 0 to 9 send the preset command; the order Top, Bottom, Left, Right, Front, Back,
        /// then the four isometric views, matches ViewListDef. Any other flag restores by name. For
        /// example, flag 10 with "Plan" sends ^C^C_-VIEW _Restore "Plan" followed by a carriage
        /// return that ends the command. A null name is formatted as an empty string.
        /// </summary>
        public void SetCurView(int flag, string name)
        {
            if (0 <= flag && flag <= 9)
            {
                switch (flag)
                {
                    case 0:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Top");
                        break;
                    case 1:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Bottom");
                        break;
                    case 2:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Left");
                        break;
                    case 3:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Right");
                        break;
                    case 4:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Front");
                        break;
                    case 5:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Back");
                        break;
                    case 6:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Swiso");
                        break;
                    case 7:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Seiso");
                        break;
                    case 8:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Neiso");
                        break;
                    case 9:
                        ZwNetBase.ExecuteCommand("^C^C_-VIEW _Nwiso");
                        break;
                } //switch (flag)

                return;
            }

            var str = string.Format("^C^C_-VIEW _Restore \"{0}\"{1}", name, "\r");
            ZwNetBase.ExecuteCommand(str);
        }

        /// <summary>
        /// Returns a blank entry when no drawing is open or no match is found.
        /// </summary>
        public ZwViewListInfo GetCurViewInfo()
        {
            var item = new ZwViewListInfo();

            var db = ZwDocNet.CurDwg();
            if (db == null)
                return item;

            var zcDoc = Application.DocumentManager.MdiActiveDocument;
            var ed = zcDoc.Editor;

            var vtr = ed.GetCurrentView();

            // An empty name marks an unnamed view, which is matched by its orientation instead of
            // by name.
            if (vtr.Name == "")
            {
                var orthoView = vtr.ViewOrthographic;
                var iView = (int)orthoView;
                // Only values 1 to 6 are rewritten. The switch turns the enum value into the
                // 1-based ViewListDef position, whose order (Top, Bottom, Left, Right, Front,
                // Back) need not match the enum. For example, LeftView becomes 3, which selects
                // ViewListDef[2].
                if (0 < iView && iView <= 6)
                {
                    switch (orthoView)
                    {
                        case OrthographicView.TopView:
                            iView = 1;
                            break;
                        case OrthographicView.BottomView:
                            iView = 2;
                            break;
                        case OrthographicView.LeftView:
                            iView = 3;
                            break;
                        case OrthographicView.RightView:
                            iView = 4;
                            break;
                        case OrthographicView.FrontView:
                            iView = 5;
                            break;
                        case OrthographicView.BackView:
                            iView = 6;
                            break;
                    }
                }

                if (iView > 0)
                {
                    // Subtracting one turns the 1-based position into the list index.
                    item = ViewListDef[iView - 1];
                }
                else if (iView == 0)
                {
                    // A view along one of the four isometric directions gives its preset, flags 6
                    // to 9 in this order; any other non-orthographic view gives the Top entry.
                    var isoDirs = new[] { new Vector3d(-1, -1, 1), new Vector3d(1, -1, 1), new Vector3d(1, 1, 1), new Vector3d(-1, 1, 1) };
                    // IsCodirectionalTo ignores length, so a view direction of (3, -3, 3) matches
                    // index 1 and selects ViewListDef[7].
                    var iIso = Array.FindIndex(isoDirs, dir => vtr.ViewDirection.IsCodirectionalTo(dir));
                    item = ViewListDef[iIso < 0 ? 0 : 6 + iIso];
                }
            }
            else //具名视图
            {
                // Named views are searched only in the list for their own space, comparing names
                // without regard to case. Those lists must have been filled beforehand, or the
                // blank entry is returned.
                if (vtr.IsPaperspaceView)
                {
                    foreach (var it in ViewListofPS)
                    {
                        if (string.Compare(vtr.Name, it.ViewName, true) == 0)
                        {
                            item = it;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (var it in ViewListofMS)
                    {
                        if (string.Compare(vtr.Name, it.ViewName, true) == 0)
                        {
                            item = it;
                            break;
                        }
                    }
                }
            }

            return item;
        }
    }
}
