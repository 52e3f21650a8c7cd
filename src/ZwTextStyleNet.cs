/*
 * Feeds a text-style picker. It builds a cached list of entries from the current drawing's text
 * style table, each entry holding a style's ObjectId, name and preview bitmap handle. It also
 * works out which style to show as current: the style shared by all preselected text-bearing
 * entities, or the drawing's default text style when nothing is selected. Choosing a style either
 * applies it to the selected entities in one transaction or makes it the drawing default. The
 * cached list owns its bitmap handles and frees them before each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.Geometry;


namespace GarreBex
{
    public class ZwTextStyleNet
    {
        /// <summary>
        /// GetAllTextStylesFromDb clears and refills this same list instance and returns it, so a
        /// caller holding the returned reference sees it emptied and rebuilt on the next call.
        /// </summary>
        private List<ZwRibbonBase.FontMetaInfo> m_textstyleList = new List<ZwRibbonBase.FontMetaInfo>();
        public static ZwTextStyleSizeManager textSizeManger = new ZwTextStyleSizeManager();

        public bool NeedSetValue { get; set; }
        /// <summary>
        /// GetTextStyleIdOfSelectedObjects sets this to true when a selected entity carries no text
        /// style, and it never sets it back. Only GetDisplayTextStyle resets it, at the start of
        /// each call.
        /// </summary>
        public bool ObjectWithNoTextSelected { get; set; }
        public ZwRibbonBase.FontMetaInfo DisplayTextStyle
        {
            set;
            get;
        }
        public List<ZwRibbonBase.FontMetaInfo> TextStyleList
        {
            get { return m_textstyleList; }
            set { m_textstyleList = value;}
        }
        
        public ZwTextStyleNet()
        {
            NeedSetValue = true;
            ObjectWithNoTextSelected = false;
        }
        
        /// <summary>
        /// Frees each entry's bitmap handle and then empties the list. An empty list is left as is.
        /// </summary>
        public void ReleaseInfoList()
        {
            if (m_textstyleList.Count > 0)
            {
                foreach (ZwRibbonBase.FontMetaInfo info in m_textstyleList)
                {
                    ReleaseBitmap(info);
                }
                m_textstyleList.Clear();
            }
        }
        /// <summary>
        /// Skips null entries and entries without a bitmap. Because the handle is zeroed after
        /// release, a second call on the same entry does not release it twice.
        /// </summary>
        public void ReleaseBitmap(ZwRibbonBase.FontMetaInfo info)
        {
            if ((info == null) || (info.bmpHandle == IntPtr.Zero))
                return;
            Utilities.ReleaseBitmap(info.bmpHandle);
            info.bmpHandle = IntPtr.Zero;
        }
        /// <summary>
        /// Frees the old bitmaps first, then passes each record of the current drawing's text style
        /// table to GetTextStyleInfoFromId and keeps every non-null entry it returns. With no
        /// current drawing, or a table that cannot be opened, the list comes back empty. An
        /// exception part way through is swallowed and leaves the entries gathered so far.
        /// </summary>
        public List<ZwRibbonBase.FontMetaInfo> GetAllTextStylesFromDb()
        {
            ReleaseInfoList();
            Database db = ZwDocNet.CurDwg();
            if (null == db) return m_textstyleList;
            

            TextStyleTable tst = null;
            try
            {
                DBObject nameObj = db.TextStyleTableId.Open(OpenMode.ForRead);
                if (null == nameObj) return m_textstyleList;
                tst = nameObj as TextStyleTable;
                if (null == tst)
                {
                    nameObj.Close();
                    return m_textstyleList;
                }
                foreach (ObjectId objId in tst)
                {
                    ZwRibbonBase.FontMetaInfo info = GetTextStyleInfoFromId(objId);
                    if (info != null)
                    {
                        m_textstyleList.Add(info);
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (null != tst)
                {
                    tst.Close();
                }
            }
            return m_textstyleList;
        }
        /// <summary>
        /// Returns null in four cases: a null or invalid id, an object that is not a style, an
        /// xref-dependent style, or a failed open. Otherwise it returns an entry with the id and
        /// name, plus a preview bitmap when the name is not blank. If a later step throws, the
        /// partly filled entry is still returned.
        /// </summary>
        public ZwRibbonBase.FontMetaInfo GetTextStyleInfoFromId(ObjectId textstyleRecId)
        {

            ZwRibbonBase.FontMetaInfo info = null;
            if (textstyleRecId.IsNull || !textstyleRecId.IsValid)
            {
                return info;
            }

            TextStyleTableRecord textstyleRecord = null;

            try
            {
                DBObject nameObj = textstyleRecId.Open(OpenMode.ForRead);
                if (null == nameObj) return info;
                textstyleRecord = nameObj as TextStyleTableRecord;
                if (null == textstyleRecord)
                {
                    nameObj.Close();
                    return info;
                }

                // Styles that belong to an external reference are not offered for selection. The
                // record is closed here, so the finally block must not close it again.
                if (textstyleRecord.IsDependent)
                {
                    nameObj.Close();
                    textstyleRecord = null;
                    return info;
                }
                info = new ZwRibbonBase.FontMetaInfo();
                info.ObjectId = textstyleRecId;
                info.sName = textstyleRecord.Name;

                // Comparing the trimmed name with "" is just a blank test. A name such as "  "
                // returns here with no bitmap drawn, and the finally block still closes the
                // record.
                if ((textstyleRecord.Name == null) || (String.Compare(textstyleRecord.Name.Trim(), "", true) == 0))
                {
                    return info;
                }
                // The handle now belongs to this entry and must be freed later through
                // ReleaseBitmap or ReleaseInfoList.
                info.bmpHandle = GetBitmapForTextStyle(textstyleRecord.Name);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (null != textstyleRecord)
                {
                    textstyleRecord.Close();
                }
            }
            return info;
        }
        


        /// <summary>
        /// Draws the sample string "AaBbCc" in the named style through
        /// Utilities.DrawTextStyleBitmap. A blank name gives IntPtr.Zero without drawing anything.
        /// </summary>
        private IntPtr GetBitmapForTextStyle(string textstylename)
        {
            if (String.IsNullOrEmpty(textstylename.Trim()))
            {
                return IntPtr.Zero;
            }
            return Utilities.DrawTextStyleBitmap(textstylename, "AaBbCc");
        }
        
        /// <summary>
        /// Text and multiline text give their own style, leaders and dimensions give their
        /// dimension text style, and a multileader gives the style of its MText. Any other entity,
        /// or a multileader without MText, gives ObjectId.Null, which callers read as "carries no
        /// text".
        /// </summary>
        private ObjectId GetTextStyleIdOfEntity(Entity ent)
        {
            if (null == ent) return ObjectId.Null;
            ObjectId textstyleId = ObjectId.Null;
            //DBText, MText, Leader, Dimension,MLeader
            if ((ent is DBText) || (ent is MText) || (ent is Leader) || (ent is Dimension) || (ent is MLeader))
            {
                if (ent is DBText)
                {
                    textstyleId = (ent as DBText).TextStyle;
                }
                else if (ent is MText)
                {
                    textstyleId = (ent as MText).TextStyle;
                }
                else if (ent is Leader)
                {
                    textstyleId = (ent as Leader).Dimtxsty;
                }
                else if (ent is Dimension)
                {
                    textstyleId = (ent as Dimension).Dimtxsty;
                }
                else if(ent is MLeader)
                {
                     MText mtxt= (ent as MLeader).MLeaderText;
                     if (mtxt != null)
                     {
                         textstyleId = mtxt.TextStyle;
                     }
                }
            }
            return textstyleId;
        }

        /// <summary>
        /// Returns the style shared by every preselected entity. It returns ObjectId.Null when
        /// there is no drawing or selection, when styles differ, or when an entity has no text
        /// style. For example, two text objects on one style give that style, but adding a line
        /// stops the loop and gives Null with ObjectWithNoTextSelected set. Objects that fail to
        /// open or are not entities are skipped.
        /// </summary>
        public ObjectId GetTextStyleIdOfSelectedObjects()
        {
            ObjectId textstyleId =ObjectId.Null;
            if (null == ZwDocNet.CurDwg()) return textstyleId;
            if (ZwDocNet.ImpliedSelection == null || ZwDocNet.ImpliedSelection.Count <= 0) return textstyleId;
            ObjectId[] objIdAry = ZwDocNet.ImpliedSelection.GetObjectIds();
            bool bSameStyle = true;
            foreach (ObjectId objId in objIdAry)
            {
                ObjectId textstyleIdOfObject=ObjectId.Null;
                Entity ent =null ;
                try
                {
                    DBObject nameObj = objId.Open(OpenMode.ForRead);
                    if (null == nameObj) continue;
                    ent = nameObj as Entity;
                    if (null == ent)
                    {
                        nameObj.Close();
                        continue;
                    }

                    textstyleIdOfObject = GetTextStyleIdOfEntity(ent);
                    if (textstyleIdOfObject == ObjectId.Null)
                    {
                        // Breaking here leaves the objects after this one unchecked. The finally
                        // block still closes ent.
                        ObjectWithNoTextSelected = true;
                        textstyleId = ObjectId.Null;
                        break;
                    }

                    // Once two different styles have been seen, bSameStyle stays false and the
                    // result stays Null. The loop still goes on, so a later object without text can
                    // still set ObjectWithNoTextSelected.
                    if (bSameStyle)
                    {
                        if (textstyleId == ObjectId.Null)
                        {
                            textstyleId = textstyleIdOfObject;
                        }
                        if (textstyleId != textstyleIdOfObject)
                        {
                            textstyleId = ObjectId.Null;
                            bSameStyle = false;
                        }

                    }         
                }
                catch
                {
                }
                finally
                {
                    if (null != ent)
                    {
                        ent.Close();
                    }
                }
                
            }

            return textstyleId;
        }
        /// <summary>
        /// Applies the chosen style to the preselected entities in one transaction under a document
        /// lock. It returns without change when there is no drawing or selection, when the argument
        /// is not a valid non-null ObjectId, or when the id does not open as a text style record.
        /// Any exception aborts the transaction, so the edits commit together or not at all.
        /// </summary>
        public void SetTextStyleIdOfSelectedObjects(object sId)
        {
            if (null == ZwDocNet.CurDwg()) return;
            if (!(sId is ObjectId)) return;
            ObjectId textStyleId = (ObjectId)sId;
            if (textStyleId == ObjectId.Null || !textStyleId.IsValid) return;
            if (null == ZwDocNet.ImpliedSelection) return;
            if (ZwDocNet.ImpliedSelection.Count <= 0) return;
            ZwSoft.ZwCAD.ApplicationServices.Document curDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ZwSoft.ZwCAD.DatabaseServices.TransactionManager tm = curDoc.TransactionManager;
            using (DocumentLock docLock = curDoc.LockDocument())
            {
                using (Transaction trans = tm.StartTransaction())
                {
                    try
                    {
                        TextStyleTableRecord textstyleRecord = null;

                        textstyleRecord = trans.GetObject(textStyleId, OpenMode.ForRead) as TextStyleTableRecord;
                        if (null == textstyleRecord)
                        {
                            return ;
                        }

                        //temporary handle, no matter textstyle is annotative or not
                        ZwDocNet.RemoveObjectsOnLockedLayer(trans);

                        ObjectId[] objIdAry = ZwDocNet.ImpliedSelection.GetObjectIds();
                        foreach (ObjectId entId in objIdAry)
                        {
                            // Entities for which Utils.IsObjectsNotInLongTrans returns false are
                            // left untouched.
                            if (!Utils.IsObjectsNotInLongTrans(entId))
                            {
                                continue;
                            }

                            //We have to check if an ObjectId is a derived class of Entity even if this ObjectId 
                            //is derived from the selection set of Entity type.
                            Entity ent = trans.GetObject(entId, OpenMode.ForWrite) as Entity;
                            if (null == ent)
                            {
                                continue;
                            }
                            else
                            {
                                if ((ent is DBText))
                                {
                                    DBText textEnt = ent as DBText;
                                    textEnt.TextStyle = textStyleId;
                                    // Height is copied only when the style fixes one. A style
                                    // TextSize of 0 leaves the entity's height, while 2.5 sets it
                                    // to 2.5.
                                    if (textstyleRecord.TextSize != 0) textEnt.Height = textstyleRecord.TextSize;
                                    textEnt.WidthFactor = textstyleRecord.XScale;
                                    textEnt.Oblique = textstyleRecord.ObliquingAngle;
                                    // Bit 0x0002 drives IsMirroredInX and bit 0x0004 drives
                                    // IsMirroredInY. For FlagBits of 6 both are set; for 0 both
                                    // are cleared.
                                    textEnt.IsMirroredInX = ((textstyleRecord.FlagBits & 0x0002) != 0);
                                    textEnt.IsMirroredInY = ((textstyleRecord.FlagBits & 0x0004) != 0);

                                    bool IsAnnoOff = textstyleRecord.Annotative == AnnotativeStates.False ? true : false;
                                    bool IsOri = textstyleRecord.PaperOrientation == PaperOrientationStates.True ? true : false;
                                    
                                    // Orientation is copied from the style only when the style's
                                    // Annotative state is False, so any other state leaves the
                                    // entity's orientation alone. The annotative state itself is
                                    // copied whenever it differs.
                                    if (textEnt.PaperOrientation != textstyleRecord.PaperOrientation)
                                    {
                                        if (IsAnnoOff)
                                        textEnt.SetPaperOrientation(IsOri);
                                    }
                                    
                                    if (textEnt.Annotative != textstyleRecord.Annotative)
                                    {
                                        textEnt.Annotative = textstyleRecord.Annotative;
                                    }
                                   

                                }
                                else if ((ent is MText))
                                {
                                    
                                    // Follows the same rules as single-line text, except that
                                    // width factor, obliquing and mirroring are not copied.
                                    MText mtextEnt =  ent as MText;
                                    mtextEnt.TextStyle = textStyleId;
                                    if (textstyleRecord.TextSize != 0) mtextEnt.TextHeight = textstyleRecord.TextSize;

                                    bool IsAnnoOff = textstyleRecord.Annotative == AnnotativeStates.False ? true : false;
                                    bool IsOri = textstyleRecord.PaperOrientation == PaperOrientationStates.True ? true : false;

                                    if (mtextEnt.PaperOrientation != textstyleRecord.PaperOrientation)
                                    {
                                        if (IsAnnoOff)
                                            mtextEnt.SetPaperOrientation(IsOri);
                                    }
                                    if (mtextEnt.Annotative != textstyleRecord.Annotative)
                                    {
                                        mtextEnt.Annotative = textstyleRecord.Annotative;
                                    }
                                    
                                }
                                else if ((ent is Leader))
                                {
                                    (ent as Leader).Dimtxsty = textStyleId;
                                }
                                else if ((ent is Dimension))
                                {
                                    (ent as Dimension).Dimtxsty = textStyleId;
                                }
                                else if((ent is MLeader))
                                {
                                    (ent as MLeader).TextStyleId = textStyleId;
                                    // Besides setting the multileader's own TextStyleId, this
                                    // gives the style to the MText obtained from MLeaderText when
                                    // that MText is present.
                                    MText mtxt = (ent as MLeader).MLeaderText;
                                    if (mtxt != null)
                                    {
                                        mtxt.TextStyle = textStyleId;
                                    }
                                }
                            }

                        }
                        trans.Commit();
                        Utils.SynchZcadDisplay();
                    }
                    catch
                    {
                        // A failure on any entity discards every edit made so far in this call.
                        trans.Abort();
                    }
                }
            }
        }
        

        /// <summary>
        /// Looks up the style in the cached list by ObjectId. Only when the list is empty does it
        /// open the style directly, making an entry whose bitmap the list does not own. When no
        /// style is settled, as with mixed styles, or no cached entry matches, a new empty
        /// FontMetaInfo is returned. The direct lookup itself may return null.
        /// </summary>
        public ZwRibbonBase.FontMetaInfo GetDisplayTextStyle()
        {
            ZwRibbonBase.FontMetaInfo info = new ZwRibbonBase.FontMetaInfo();
            ObjectId textstyleId = ObjectId.Null;
            ObjectWithNoTextSelected = false;
            if (ZwDocNet.IsObjectSelected())
            {
                textstyleId = GetTextStyleIdOfSelectedObjects();
            }
            else
            {
                textstyleId = GetDefaultTextStyleId();
            }

            if (textstyleId != ObjectId.Null)
            {
                if ((m_textstyleList != null) && (m_textstyleList.Count > 0))
                {
                    foreach (ZwRibbonBase.FontMetaInfo i in m_textstyleList)
                    {
                        if (i.ObjectId is ObjectId)
                        {
                            ObjectId tsId = (ObjectId)(i.ObjectId);
                            if (tsId.IsValid && (tsId == textstyleId))
                            {
                                info = i;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    info = GetTextStyleInfoFromId(textstyleId);
                }
            }
            return info;
        }

        /// <summary>
        /// Writes Database.Textstyle under a document lock, and only when the value differs.
        /// Nothing happens when there is no drawing, when the argument is not a valid non-null
        /// ObjectId, or when Utils.IsSelectObjectsInPickFirst returns true.
        /// </summary>
        public void SetDefaultTextStyleId(object ts)
        {

           
            if (null == ZwDocNet.CurDwg()) return;
          
            if (!(ts is ObjectId)) return;

            ObjectId textStyleId = (ObjectId)ts;
            if (textStyleId.IsNull || !textStyleId.IsValid) return;

            if (Utils.IsSelectObjectsInPickFirst())
            {
                return;
            }
            ZwSoft.ZwCAD.ApplicationServices.Document curDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = curDoc.LockDocument())
            {
                if (curDoc.Database.Textstyle != textStyleId)
                {
                    curDoc.Database.Textstyle = textStyleId;
                }
            }
        }
        public ObjectId GetDefaultTextStyleId()
        {
            if (null == ZwDocNet.CurDwg()) return ObjectId.Null;
          
            Database db = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            
            return db.Textstyle;
        }
  
    }
}
