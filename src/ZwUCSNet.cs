/*
 * Builds the entry lists for a UCS picker and switches the active coordinate system. The
 * constructor calls GetDefautUCS, which rebuilds the static VcList of ten presets (flags 0 to 9)
 * and copies their names and flags into defaultList. GetAllUCS puts presets 0 to 6 ahead of the
 * UCS records read from the current drawing, each tagged flag 10. GetCurUCS reads the UCSNAME and
 * WORLDUCS system variables to map the active system to a preset or a named entry. SetCurUCS sends
 * a UCS command for a preset flag or restores a named UCS.
 */
using System;
using System.Collections.Generic;

using ZwRibbonBase;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace GarreBex
{
    public class ZwUCSNet
    {
        /// <summary>
        /// Static and shared by every instance, and cleared and refilled by each constructor call
        /// through LoadVcList. Each key equals the iType stored in its entry.
        /// </summary>
        public static Dictionary<int, ViewCoord> VcList = new Dictionary<int, ViewCoord>();
        /// <summary>
        /// Filled by GetDefautUCS from VcList. GetCurUCS reads positions 0 (world) and 7 (unsaved)
        /// directly, so it needs at least eight entries in that order.
        /// </summary>
        public List<UCSInfo> defaultList = new List<UCSInfo>();

        public ZwUCSNet()
        {
            GetDefautUCS();
        }

        /// <summary>
        /// Returns an empty list when no drawing is open or the table cannot be opened. A failure
        /// on one record drops only that record, because each record has its own try block.
        /// </summary>
        public List<UCSInfo> GetUcsofDb()
        {
            var list = new List<UCSInfo>();

            var db = ZwDocNet.CurDwg();
            if (db == null)
                return list;

            UcsTable tbl = null;
            try
            {
                // The table stays open for read while the records are enumerated, and the outer
                // finally closes it.
                var my_DbObj = db.UcsTableId.Open(OpenMode.ForRead);
                if (null == my_DbObj)
                    return list;

                tbl = my_DbObj as UcsTable;
                if (null == tbl)
                {
                    // tbl is null on this path, so the finally block would not close this object;
                    // it is closed here instead.
                    my_DbObj.Close();
                    return list;
                }

                foreach (var objId in tbl)
                {
                    UcsTableRecord ucsRecord = null;
                    try
                    {
                        // Each record is opened on its own, and the inner finally closes it even
                        // if reading Name throws.
                        var dbObj = objId.Open(OpenMode.ForRead);
                        if (null == dbObj)
                            continue;

                        ucsRecord = dbObj as UcsTableRecord;
                        if (null == ucsRecord)
                        {
                            // ucsRecord is null here, so the inner finally would miss this object.
                            dbObj.Close();
                            continue;
                        }


                        //获取UCS标志
                        var ucsFlag = 10;         //10-自定义坐标系
                        var itemUcs = new UCSInfo();
                        itemUcs.szUcsName = ucsRecord.Name;
                        itemUcs.ucsFlag = ucsFlag;
                        list.Add(itemUcs);						//图纸中自定义的UCS
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (null != ucsRecord)
                            ucsRecord.Close();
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

            return list;
        }

        /// <summary>
        /// Only presets with flags 0 to 6 (world and the six orthographic systems) are kept; 7 to 9
        /// are left out. For example, ten presets plus two drawing UCS records give nine entries,
        /// with the drawing records last.
        /// </summary>
        public List<UCSInfo> GetAllUCS()
        {
            var UCSList = new List<UCSInfo>();
            foreach (var it in defaultList)
            {
                if (it.ucsFlag > -1 && it.ucsFlag <= 6)
                    UCSList.Add(it);
            }

            UCSList.AddRange(GetUcsofDb());
            return UCSList;
        }

        /// <summary>
        /// Clearing first keeps repeated calls from duplicating entries. Entries keep the order in
        /// which VcList is enumerated.
        /// </summary>
        public void GetDefautUCS()
        {
            defaultList.Clear();

            LoadVcList();
            foreach (var item in VcList)
            {
                var newInfo = new UCSInfo();
                newInfo.szUcsName = item.Value.sName;
                newInfo.ucsFlag = item.Value.iType;
                defaultList.Add(newInfo);
            }
        }

        /// <summary>
        /// Cases are checked in order. An unnamed non-world UCS gives preset 7. An empty UCSNAME
        /// otherwise gives preset 0. A name that matches one of the presets 1 to 6 gives that
        /// preset. Any other name gives a new flag-10 entry.
        /// </summary>
        public UCSInfo GetCurUCS()
        {
            var curUCS = new UCSInfo();
            var bNotFound = true;

            if (UnNamedUCSInfo())//未命名，规则：name ="" 与 世界坐标系
            {
                curUCS = defaultList[7];
            }
            else //获取状态栏的信息
            {
                var szCurName = Application.GetSystemVariable("UCSNAME").ToString();
                // Reaching this branch means UnNamedUCSInfo was false. An empty name here
                // therefore implies WORLDUCS is set, which is why preset 0 is returned.
                if (szCurName == "")
                {
                    curUCS = defaultList[0];
                    return curUCS;
                }

                foreach (var it in defaultList)
                {
                    // Only the six orthographic presets are candidates. Names are compared without
                    // regard to case against the display names loaded from resources.
                    if (it.ucsFlag > 0 && it.ucsFlag <= 6)
                    {
                        if (string.Compare(it.szUcsName, szCurName, true) == 0)
                        {
                            curUCS = it;
                            bNotFound = false;
                            break;
                        }
                    }
                }

                //自定义坐标系
                if (bNotFound)
                {
                    // Fills the fresh entry made at the top with flag 10, the same flag GetUcsofDb
                    // gives drawing-defined systems.
                    curUCS.szUcsName = szCurName;
                    curUCS.ucsFlag = 10;
                }
            }
            return curUCS;
        }

        /// <summary>
        /// Flags 0 to 6 send the matching preset command, and the leading ^C^C cancels any active
        /// command. Flags 7 to 9 pass the range check but match no case, so nothing is sent. Any
        /// other flag restores by name, so SetCurUCS(10, "Base") sends ^C^C_UCS _R "Base". A null
        /// name with such a flag sends nothing.
        /// </summary>
        public void SetCurUCS(int flag, string name)
        {
            if (-1 < flag && flag <= 9)
            {
                switch (flag)
                {
                    case 0:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _World");
                        break;
                    case 1:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _Top");
                        break;
                    case 2:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _Bottom");
                        break;
                    case 3:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _Front");
                        break;
                    case 4:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _Back");
                        break;
                    case 5:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _Left");
                        break;
                    case 6:
                        ZwNetBase.ExecuteCommand("^C^C_UCS _Right");
                        break;
                } //switch (flag)

                return;
            }

            if (name != null)
                ZwNetBase.ExecuteCommand("^C^C_UCS _R \"" + name + "\"");
        }

        /// <summary>
        /// True when Utilities.NumberofSavedUCS reports at least one; zero or a negative count
        /// gives false.
        /// </summary>
        public bool PreviousUcsInfo()
        {
            bool ret;
            if (Utilities.NumberofSavedUCS() < 1)
                ret = false;
            else
                ret = true;

            return ret;
        }

        /// <summary>
        /// Treats the UCS as unnamed only when UCSNAME is empty and WORLDUCS is 0. An empty name
        /// with WORLDUCS nonzero counts as the world system.
        /// </summary>
        public bool UnNamedUCSInfo()
        {
            bool ret;
            var ucsname = Application.GetSystemVariable("UCSNAME").ToString();
            var worldUCS = Convert.ToBoolean(Application.GetSystemVariable("WORLDUCS"));

            //未命名规则1：ucsname等于空
            //未命名规则2：WORLDUCS=0 

            if (ucsname == "" &&
                worldUCS == false)
                ret = true;
            else
                ret = false;

            return ret;
        }

        /// <summary>
        /// The display name comes from a resource key and the image from a 32x32 bitmap. Because of
        /// the "as" cast, iImage is null when that bitmap is not an ImageSource.
        /// </summary>
        private static ViewCoord GetViewCoord(string sName, string sImage, int flag)
        {
            var newVc = new ViewCoord();
            newVc.iType = flag;
            newVc.sName = SupportResourceUtil.GetString(sName);
            newVc.iImage = SupportResourceUtil.GetBitmap(sImage, new System.Drawing.Size(32, 32)) as System.Windows.Media.ImageSource;

            return newVc;
        }

        /// <summary>
        /// The dictionary is cleared before the Add calls, so repeated loads do not fail on
        /// duplicate keys. Keys 7 and 8 share one name and image resource but keep distinct flags.
        /// </summary>
        public static void LoadVcList()
        {
            VcList.Clear();
            VcList.Add(0, GetViewCoord("ID_RB1873", "ZWRC_UCSW", 0));   //UCS_EV_WORLD
            VcList.Add(1, GetViewCoord("ID_RB1913", "ZWRC_VIETOP", 1));    //UCS_EV_TOP
            VcList.Add(2, GetViewCoord("ID_RB1903", "ZWRC_VIEBOT", 2));    //UCS_EV_BOTTOM
            VcList.Add(3, GetViewCoord("ID_RB1904", "ZWRC_VIEFRO", 3));     //UCS_EV_FRONT
            VcList.Add(4, GetViewCoord("ID_RB1902", "ZWRC_VIEBAC", 4));      //UCS_EV_BACK
            VcList.Add(5, GetViewCoord("ID_RB1905", "ZWRC_VIELEF", 5));       //UCS_EV_LEFT
            VcList.Add(6, GetViewCoord("ID_RB1908", "ZWRC_VIERIG", 6));      //UCS_EV_RIGHT
            VcList.Add(7, GetViewCoord("ID_RB1840", "ZWRC_UCS", 7));		//UCS_EV_UNSAVED
            VcList.Add(8, GetViewCoord("ID_RB1840", "ZWRC_UCS", 8));		//UCS_EV_SEL1
            VcList.Add(9, GetViewCoord("ID_RB1865", "ZWRC_UCSPRE", 9));		//UCS_EV_PREVIOUS
        }
    }
}
