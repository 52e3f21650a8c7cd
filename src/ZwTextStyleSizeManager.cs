/*
 * Caches one text height per text style, keyed first by drawing database and then by the style
 * record's ObjectId. updateFromDb fills in styles the cache lacks for a database, reading each
 * record's TextSize, or PriorSize when TextSize is effectively zero. Styles already cached keep
 * their stored value. The other methods read or edit this nested map, and the overloads taking
 * only an ObjectId use the id's own Database as the outer key.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Internal;

namespace GarreBex
{
    public class ZwTextStyleSizeManager
    {
        /// <summary>
        /// Databases are removed from this map only by Delete(Database).
        /// </summary>
        private Dictionary<Database, Dictionary<ObjectId, double>> m_DbStyleSizeDict=new Dictionary<Database,Dictionary<ObjectId,double>>();
        /// <summary>
        /// Adds an empty map for a new database before opening the table, so that database counts
        /// as contained even if the table cannot be read. Existing values are never overwritten,
        /// and styles no longer in the table are not dropped.
        /// </summary>
        public void updateFromDb(Database db)
        {
            if (db == null) return;
            Dictionary<ObjectId, double> styleSizeDict = new Dictionary<ObjectId, double>();
            bool contain = Contains(db);
            if (!contain)
            {
                m_DbStyleSizeDict.Add(db, styleSizeDict);
            }
            else
            {
                styleSizeDict = m_DbStyleSizeDict[db];
            }
            TextStyleTable tst = null;

            try
            {
                // Opened for read outside a transaction. Once the cast succeeds, the finally block
                // closes the table on every exit.
                DBObject nameObj = db.TextStyleTableId.Open(OpenMode.ForRead);
                if (null == nameObj) return;
                tst = nameObj as TextStyleTable;
                if (null == tst)
                {
                    nameObj.Close();
                    return;
                }
                double fontSize;
                foreach (ObjectId textStyleId in tst)
                {
                    if (!styleSizeDict.ContainsKey(textStyleId))
                    {
                        fontSize = GetTextStyleTextSize(textStyleId);
                        styleSizeDict.Add(textStyleId, fontSize);
                    }                    
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != tst)
                {
                    tst.Close();
                }
            }

        }
        public void updateFromCurrentDb()
        {
            Database db=ZwDocNet.CurDwg();
            updateFromDb(db);
            
        }
        /// <summary>
        /// Inserts or overwrites the height for a style and creates the database's map if needed.
        /// Unlike UpdateFontSize, it also accepts a style that is not yet cached.
        /// </summary>
        public void Add(Database db,ObjectId objId, double fontSize)
        {
            if (Contains(db))
            {
                if (Contains(db,objId))
                {
                    m_DbStyleSizeDict[db][objId] = fontSize;
                }
                else
                {
                    m_DbStyleSizeDict[db].Add(objId, fontSize);
                }
            }
            else
            {
                Dictionary<ObjectId, double> styleSizeDict = new Dictionary<ObjectId, double>();
                styleSizeDict.Add(objId, fontSize);
                m_DbStyleSizeDict.Add(db, styleSizeDict);
            }
        }
        public bool Delete(Database db)
        {
            return m_DbStyleSizeDict.Remove(db);
        }
        public bool Delete(ObjectId objId)
        {
            if (objId.IsNull) return false;
            return Delete(objId.Database, objId);
        }
        public bool Delete(Database db,ObjectId objId)
        {
            if (db == null) return false;
            if (objId.IsNull) return false;
            // The && short-circuit means Remove is not reached when the database or style is
            // missing, and false is returned in that case.
            return Contains(db, objId) && m_DbStyleSizeDict[db].Remove(objId);
        }
        
        public bool Contains(Database db)
        {
            if (db == null) return false;
            if (m_DbStyleSizeDict.ContainsKey(db))
                return true;
            return false;
        }
        public bool Contains(ObjectId objId)
        {
            if (objId.IsNull) return false;
            return Contains(objId.Database, objId);
        }
        public bool Contains(Database db,ObjectId objId)
        {
            if (Contains(db))
            {
                Dictionary<ObjectId, double> styleSizeDict = m_DbStyleSizeDict[db];
                if (styleSizeDict.ContainsKey(objId))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false with fontSize 0 for a null database, a null id or a pair that is not
        /// cached. A cached 0 also yields 0 but returns true, so callers must check the return
        /// value rather than the size.
        /// </summary>
        public  bool GetFontSize(Database db,ObjectId objId, out double fontSize)
        {
            fontSize = 0;
            if (db == null) return false;
            if (objId.IsNull) return false;
            if(!Contains(db,objId)) return false;
            fontSize=m_DbStyleSizeDict[db][objId];
            return true;
        }
        public bool GetFontSize(ObjectId objId, out double fontSize)
        {
            fontSize = 0;
            if (objId.IsNull) return false;
            return GetFontSize(objId.Database, objId,out fontSize);
        }
        /// <summary>
        /// Changes only a style already cached. An unknown database or style is ignored without
        /// error.
        /// </summary>
        public void UpdateFontSize(Database db,ObjectId objId,double fontSize)
        {
            if (Contains(db, objId))
            {
                m_DbStyleSizeDict[db][objId]=fontSize;
            }
        }
        public void UpdateFontSize(ObjectId objId, double fontSize)
        {
            if (objId.IsNull) return;
            if (objId.Database == null) return;
            UpdateFontSize(objId.Database, objId, fontSize);
        }
        /// <summary>
        /// A TextSize below 1e-10, such as 0, falls back to PriorSize. A null id, a failed open or
        /// an object that is not a style gives 0.
        /// </summary>
        private double GetTextStyleTextSize(ObjectId txtStyleId)
        {
            double textSize = 0;
            if (!txtStyleId.IsNull)
            {
                TextStyleTableRecord textStyleTableRec = null;
                try
                {
                    DBObject nameObj= txtStyleId.Open(OpenMode.ForRead);
                    if (nameObj != null)
                    {
                        textStyleTableRec = nameObj as TextStyleTableRecord;
                        if (textStyleTableRec != null)
                        {
                            textSize = textStyleTableRec.TextSize;
                            if (textSize < 1e-10)
                            {
                                textSize = textStyleTableRec.PriorSize;
                            }
                        }

                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    if (null != textStyleTableRec)
                    {
                        textStyleTableRec.Close();
                    }
                }
            }
            return textSize;
        }
    }
}
