/*
 * Reads and edits the layers of the active drawing, turning each LayerTableRecord into a LayerInfo
 * with a display color, on/off, freeze, lock and viewport-freeze flags. Read paths open records
 * directly with Open and Close and release them in finally blocks, while SetLayer and ModifyLayer
 * lock the document and work in a transaction that is committed only on success. The "display"
 * layer is the single layer shared by the pickfirst selection when objects are selected, otherwise
 * the current layer, and GetAllLayersFromDb appends those layers to the filtered list. Most
 * failures are swallowed and reported as null, ObjectId.Null, an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZwRibbonBase;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Internal;

namespace GarreBex
{
	public class ZwLayerNet
	{
		/// <summary>
		/// The drawing's current layer, refreshed by each GetCurrentLayer call.
		/// </summary>
		private LayerInfo m_Clayer;

		public bool NeedSetValue
		{
			get;
			set;
		}

        public bool NeedUpdateContent
        {
            get;
			set;
        }

		private CWpfMessageCenter m_MsgCenter = ZwWpfHelp.m_MsgCenter;

		public ZwLayerNet()
		{
			NeedSetValue = true;
            NeedUpdateContent = true;
		}

		/// <summary>
		/// Returns null when the selected objects lie on more than one layer, because
		/// GetDisplayLayerId then yields ObjectId.Null.
		/// </summary>
		public LayerInfo GetDisplayLayerInfo ()
		{
			return GetLayerInfoById ( GetDisplayLayerId() );
		}

		/// <summary>
		/// Anything but a boxed ObjectId, including null, gives null without touching the database.
		/// </summary>
		public LayerInfo GetLayerInfoByIdObj ( object layerId )
		{
			if ( null == layerId || !( layerId is ObjectId ) )
			{
				return null;
			}

			return GetLayerInfoById ( (ObjectId)layerId );
		}

		/// <summary>
		/// Builds a LayerInfo for one layer record, or returns null for a null or invalid id, no
		/// open drawing, an id that is not a layer record, or a failure before the LayerInfo was
		/// created.
		/// </summary>
		public LayerInfo GetLayerInfoById ( ObjectId layerId )
		{
			if ( ObjectId.Null == layerId || !layerId.IsValid )
			{
				return null;
			}

			if ( null == ZwDocNet.CurDwg() )
			{
				return null;
			}

			Database db = ZwDocNet.CurDwg();
			if ( null == db )
			{
				return null;
			}

			LayerTableRecord layerTR = null;
			LayerInfo layerInfo = null;

			try
			{
				// Opened directly rather than through a transaction, so each successful open needs
				// a matching Close; the finally block closes the record once the cast has
				// succeeded.
				DBObject dbObj = layerId.Open( OpenMode.ForRead );
				if ( null == dbObj )
				{
					return layerInfo;
				}

				layerTR = dbObj as LayerTableRecord;
				if ( null == layerTR )
				{
					// The object is not a layer record, so finally would not close it; it is
					// closed here before returning.
					dbObj.Close();
					return layerInfo;
				}

				layerInfo = new LayerInfo();
				Color layerColor = layerTR.Color;

				// initial layer color ( 0, 0, 0 ) black or ( 255, 255, 255 ) white
				bool bIsPaperSpace = Convert.ToInt32 ( ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable ( "TILEMODE" ) ) == 0 ? true : false;
				// Example: a layer with color index 7 in model space (TILEMODE 1) is reported as
				// RGB 255,255,255, and the same layer in a layout as 0,0,0; any other index keeps
				// its real color.
				if ( ( 7 == layerColor.ColorIndex ) || ( 255 == layerColor.ColorIndex ) )
				{
					if ( bIsPaperSpace )
					{
						layerColor = Color.FromRgb ( ( byte )0, ( byte )0, ( byte )0 );
					}
					else
					{
						layerColor = Color.FromRgb ( ( byte )255, ( byte )255, ( byte )255 );
					}
				}

				// Converts the CAD color to a WPF color, keeping its alpha channel.
				layerInfo.LayerColor = System.Windows.Media.Color.FromArgb ( layerColor.ColorValue.A, layerColor.ColorValue.R, layerColor.ColorValue.G, layerColor.ColorValue.B );
				layerInfo.ObjectId = layerId;
				layerInfo.LayerName = layerTR.Name;
				layerInfo.IsSwitchOn = layerTR.IsOff ? false : true;
				layerInfo.IsFrozen = layerTR.IsFrozen;
				layerInfo.IsLocked = layerTR.IsLocked;
				layerInfo.IsModified = layerTR.IsModified;
				layerInfo.IsLayFrozen = ZwDocNet.IsVpFrozen ( layerTR );
			}
			catch
			{
			}
			finally
			{
				if ( null != layerTR )
				{
					layerTR.Close();
				}
			}

			// An exception after the LayerInfo was created returns it with only the fields set so
			// far.
			return layerInfo;
		}

		/// <summary>
		/// Looks the name up in the layer table and delegates to GetLayerInfoById; no drawing, a
		/// failed open or any exception, such as from the name lookup, gives null.
		/// </summary>
		public LayerInfo GetLayerInfoByName ( string layerName )
		{
			Database db = ZwDocNet.CurDwg();
			if ( null == db )
			{
				return null;
			}

			LayerTable layerTable = null;

			try
			{
				DBObject dbObject = db.LayerTableId.Open ( OpenMode.ForRead );
				if ( null == dbObject )
				{
					return null;
				}

				layerTable = dbObject as LayerTable;
				if ( null == layerTable )
				{
					dbObject.Close();
					return null;
				}

				// The table stays open while GetLayerInfoById opens the record, and the finally
				// block closes it after that call returns.
				ObjectId layerId = layerTable[layerName];
				return GetLayerInfoById ( layerId );
			}
			catch
			{
			}
			finally
			{
				if ( null != layerTable )
				{
					layerTable.Close();
				}
			}

			return null;
		}

		/// <summary>
		/// Returns LayerInfo entries for the layers passing the current layer filter, plus the
		/// selection's common layer and the current layer; the list is empty, not null, when no
		/// drawing is open or the filter list cannot be read.
		/// </summary>
		public List<LayerInfo> GetAllLayersFromDb ()
		{
			List<LayerInfo> layerList = new List<LayerInfo>();

			Database db = ZwDocNet.CurDwg();
			if ( null == db )
			{
				return layerList;
			}

            // initial layer color ( 0, 0, 0 ) black or ( 255, 255, 255 ) white
            bool bIsPaperSpace = Convert.ToInt32(ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable("TILEMODE")) == 0 ? true : false;

			try
			{
				// LayerFilterList filter
				ObjectIdCollection filteredLayerIds = ZwSoft.ZwCAD.ApplicationServices.Utilities.GetCurrentFilteredLayerList ( db );
				ObjectId objLayerSelectedId = ObjectId.Null;

				// The selection's common layer is appended even when the filter hides it, so the
				// list can still show it.
				if ( ZwDocNet.IsObjectSelected() )
				{
					objLayerSelectedId = GetLayerIdOfSelectedObjects();
					if ( ( !objLayerSelectedId.IsNull ) && ( !filteredLayerIds.Contains ( objLayerSelectedId ) ) )
					{
						filteredLayerIds.Add ( objLayerSelectedId );
					}
				}

				ObjectId objCurLayerId = GetCurrentLayerId();
				// The current layer is appended the same way; the comparison with
				// objLayerSelectedId and the Contains check keep it from being listed twice.
				if ( ( !objCurLayerId.IsNull ) && ( objCurLayerId != objLayerSelectedId ) && ( !filteredLayerIds.Contains ( objCurLayerId ) ) )
				{
					filteredLayerIds.Add ( objCurLayerId );
				}

				for ( int i = 0; i < filteredLayerIds.Count; ++i )
				{
					ObjectId layerId = filteredLayerIds[i];

					LayerTableRecord layerTR = null;

					// Each layer has its own try block, so a layer that fails to open or read is
					// left out and the loop goes on to the next one.
					try
					{
						DBObject dbObj = layerId.Open ( OpenMode.ForRead );
						if ( null == dbObj )
						{
							continue;
						}

						layerTR = dbObj as LayerTableRecord;
						if ( null == layerTR )
						{
							dbObj.Close();
							continue;
						}

						// Index 7 and 255 are replaced by black or white exactly as in
						// GetLayerInfoById.
						Color layerColor = layerTR.Color;

						// initial layer color ( 0, 0, 0 ) black or ( 255, 255, 255 ) white
						if ( ( 7 == layerColor.ColorIndex ) || ( 255 == layerColor.ColorIndex ) )
						{
							if ( bIsPaperSpace )
							{
								layerColor = Color.FromRgb ( ( byte )0, ( byte )0, ( byte )0 );
							}
							else
							{
								layerColor = Color.FromRgb ( ( byte )255, ( byte )255, ( byte )255 );
							}
						}

						LayerInfo layerInfo = new LayerInfo();
						layerInfo.LayerColor = System.Windows.Media.Color.FromArgb ( layerColor.ColorValue.A, layerColor.ColorValue.R, layerColor.ColorValue.G, layerColor.ColorValue.B );
						layerInfo.ObjectId = layerId;
						layerInfo.LayerName = layerTR.Name;
						layerInfo.IsSwitchOn = layerTR.IsOff ? false : true;
						layerInfo.IsFrozen = layerTR.IsFrozen;
						layerInfo.IsLocked = layerTR.IsLocked;
						layerInfo.IsModified = layerTR.IsModified;
						layerInfo.IsLayFrozen = ZwDocNet.IsVpFrozen ( layerTR );

						layerList.Add ( layerInfo );
					}
					catch
					{

					}
					finally
					{
						if ( null != layerTR )
						{
							layerTR.Close();
						}
					}
				}
			}
			catch
			{
			}

			return layerList;
		}
		
		/// <summary>
		/// With objects selected, the result is their common layer or ObjectId.Null if they span
		/// several layers; it never falls back to the current layer in that case.
		/// </summary>
		public ObjectId GetDisplayLayerId ()
		{
			ObjectId objDisplayLayerId = ObjectId.Null;

			if ( ZwDocNet.IsObjectSelected() )
			{
				objDisplayLayerId = GetLayerIdOfSelectedObjects();
			}
			else
			{
				objDisplayLayerId = GetCurrentLayerId();
			}

			return objDisplayLayerId;
		}

		/// <summary>
		/// Returns ObjectId.Null when no drawing is open or reading Clayer throws.
		/// </summary>
		public ObjectId GetCurrentLayerId ()
		{
			ObjectId objCurLayerId = ObjectId.Null;

			if ( null == ZwDocNet.CurDwg() )
			{
				return objCurLayerId;
			}

			try
			{
				objCurLayerId = ZwDocNet.CurDwg().Clayer;
			}
			catch
			{
			}

			return objCurLayerId;
		}

		/// <summary>
		/// Returns null when no drawing is open, the id is not a layer record, or opening it
		/// throws.
		/// </summary>
		public string GetLayerNameByLayerId ( ObjectId layerId )
		{
			string layerName = null;

			if ( null == ZwDocNet.CurDwg() )
			{
				return layerName;
			}

			LayerTableRecord layerTR = null;

			try
			{
				DBObject dbObj = layerId.Open ( OpenMode.ForRead );
				if ( null == dbObj )
				{
					return layerName;
				}

				layerTR = dbObj as LayerTableRecord;
				if ( null == layerTR )
				{
					dbObj.Close();
					return layerName;
				}

				layerName = layerTR.Name;
			}
			catch ( System.Exception )
			{
			}
			finally
			{
				if ( null != layerTR )
				{
					layerTR.Close();
				}
			}

			return layerName;
		}

		/// <summary>
		/// Returns the one layer shared by every entity in the implied selection, or ObjectId.Null
		/// when there is no drawing, no selection or the entities are on different layers.
		/// </summary>
		public ObjectId GetLayerIdOfSelectedObjects()
		{
			ObjectId objLayerSelectedId = ObjectId.Null;

			if ( null == ZwDocNet.CurDwg() )
			{
				return objLayerSelectedId;
			}

			try
			{
				SelectionSet SSet = ZwDocNet.ImpliedSelection;
				if ( null == SSet )
				{
					return objLayerSelectedId;
				}

				ObjectId[] entIds = SSet.GetObjectIds();
				foreach ( ObjectId objId in entIds )
				{
					Entity entity = null;

					try
					{
						DBObject dbObject = objId.Open ( OpenMode.ForRead );
						if ( null == dbObject )
						{
							continue;
						}

						// Selected objects that are not entities are skipped and do not affect the
						// result.
						entity = dbObject as Entity;
						if ( null == entity )
						{
							dbObject.Close();
							continue;
						}

						// Example: entities on layers A, A, B give A after the first, keep A at
						// the second, then B differs, so the result becomes Null and the loop
						// stops.
						if ( ObjectId.Null == objLayerSelectedId )
						{
							objLayerSelectedId = entity.LayerId;
						}
						else if ( objLayerSelectedId != entity.LayerId )
						{
							objLayerSelectedId = ObjectId.Null;
							break;
						}
					}
					catch
					{
					}
					finally
					{
						if ( null != entity )
						{
							entity.Close();
						}
					}
				}
			}
			catch
			{
			}

			return objLayerSelectedId;
		}

		/// <summary>
		/// With objects selected, moves them onto the given layer; otherwise makes that layer
		/// current. Returns false for a missing or null id, no drawing, a non-layer id, a refused
		/// layer or a CAD runtime exception.
		/// </summary>
		public bool SetLayer ( LayerInfo info )
		{
			// info.ObjectId is held as object, so it is type-checked before the cast.
			if ( ( null == info.ObjectId ) || !( info.ObjectId is ObjectId )
				|| ( (ObjectId)info.ObjectId == ObjectId.Null ) || ( null == ZwDocNet.CurDwg() ) )
			{
				return false;
			}

			ObjectId layerId = (ObjectId)info.ObjectId;
			ZwSoft.ZwCAD.ApplicationServices.Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			// The document lock and the transaction are both disposed on every return path, and
			// returning before Commit discards any changes made in the transaction.
			using ( doc.LockDocument() )
			{
				TransactionManager tm = doc.TransactionManager;
				using ( Transaction trans = tm.StartTransaction () )
				{
					try
					{
						LayerTableRecord layerTR = trans.GetObject ( layerId, OpenMode.ForRead ) as LayerTableRecord;
						if ( null == layerTR )
						{
							return false;
						}

						// Runs in the same transaction before the selection is read.
						ZwDocNet.RemoveObjectsOnLockedLayer ( trans );

						if ( ZwDocNet.IsObjectSelected() )
						{
							ObjectId[] entIds = ZwDocNet.ImpliedSelection.GetObjectIds();
							foreach ( ObjectId objId in entIds )
							{
								// Objects failing this check keep their old layer.
								if ( !Utils.IsObjectsNotInLongTrans ( objId ) )
								{
									continue;
								}

								Entity entity = trans.GetObject ( objId, OpenMode.ForWrite ) as Entity;
								if ( ( null != entity ) && ( entity.LayerId != layerId ) )
								{
									entity.LayerId = layerId;
								}
							}

							// Entities moved onto a frozen or off layer are no longer shown, so
							// the pickfirst set is cleared and a warning is built from resource
							// strings; entIds.Length counts every selected id, including skipped
							// ones.
							if ( layerTR.IsFrozen || layerTR.IsOff )
							{
								doc.Editor.SetImpliedSelection ( ( SelectionSet )null );
								string msgHead = SupportResourceUtil.GetString( "ID_RB3822" );
								string msgMid = SupportResourceUtil.GetString("ID_RB3826");
								string msgText = msgHead + string.Format(msgMid, entIds.Length);
								string msgCaption = SupportResourceUtil.GetString("ID_RB3823");
								System.Windows.Forms.MessageBox.Show(msgText, msgCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
							}
						}
						else if ( !Utils.IsSelectObjectsInPickFirst() )
						{
							// With nothing selected, the current layer is changed instead; a
							// frozen or external-reference-dependent layer is refused with a
							// message and false, without committing.
							if ( layerTR.IsFrozen || layerTR.IsDependent )
							{
								string strText = SupportResourceUtil.GetString( "ID_RB3824" );
								string strCaption = SupportResourceUtil.GetString("ID_RB3825");
								System.Windows.Forms.MessageBox.Show(strText, strCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
								return false;
							}
							
							doc.Database.Clayer = layerId;
						}

						trans.Commit();
						Utils.SynchZcadDisplay();
					}
					catch ( ZwSoft.ZwCAD.Runtime.Exception )
					{
						// Only CAD runtime exceptions are caught here; other exception types leave
						// the method.
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Also stores the result in m_Clayer, replacing the previous value, which may become null.
		/// </summary>
		public LayerInfo GetCurrentLayer()
		{
			m_Clayer = GetLayerInfoById ( GetCurrentLayerId() );
			return m_Clayer;
		}

        /// <summary>
        /// Applies the one property of info chosen by info.nIndex to its layer record, asking or
        /// warning when the current layer would be hidden, then regenerates the layer and refreshes
        /// the view; returns true only after a commit.
        /// </summary>
        public bool ModifyLayer(LayerInfo info)
        {
			bool bModified = false;
			if ( ( null == ZwDocNet.CurDwg() ) || !( info.ObjectId is ObjectId ) )
			{
				return bModified;
			}

            ObjectId layerId = (ObjectId)info.ObjectId;
			if ( ( ObjectId.Null == layerId ) || !layerId.IsValid )
			{
				return bModified;
			}

			bool bIsCurLayerId = false;
			// Worked out before the transaction, so turning off or freezing the current layer can
			// be checked.
			if ( layerId == GetCurrentLayerId() )
			{
				bIsCurLayerId = true;
			}

			bool bVpModified = false;

			ZwSoft.ZwCAD.ApplicationServices.Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			using ( doc.LockDocument() )
			{
				TransactionManager tm = doc.TransactionManager;
				using ( Transaction trans = tm.StartTransaction() )
				{
					// Opened for write outside the try block, so an exception from this call is
					// not caught here.
					LayerTableRecord layerTR = trans.GetObject ( layerId, OpenMode.ForWrite ) as LayerTableRecord;
					if ( null == layerTR )
					{
						return bModified;
					}

					try
					{
						// nIndex 0 sets on/off, 1 freeze, 2 lock, 4 color and 5 freeze in the
						// current viewport; any other value changes nothing yet still commits and
						// returns true.
						switch ( info.nIndex )
						{
							case 0:
							{
								if ( bIsCurLayerId && !info.IsSwitchOn )
								{
									string strText = SupportResourceUtil.GetString( "ID_RB3788" );
									string strCaption = SupportResourceUtil.GetString( "ID_RB3787" );
									// Any answer but Yes returns false, leaving the transaction
									// uncommitted.
									if ( System.Windows.Forms.DialogResult.Yes != System.Windows.Forms.MessageBox.Show ( strText, strCaption, System.Windows.Forms.MessageBoxButtons.YesNo ) )
									{
										return bModified;
									}
								}
								layerTR.IsOff = !info.IsSwitchOn;
								bVpModified = true;
							}
							break;

							case 1:
							{
								// Freezing the current layer is refused after a message.
								if ( bIsCurLayerId && info.IsFrozen )
								{
                                    string strText = SupportResourceUtil.GetString("ID_RB3790");
                                    string strCaption = SupportResourceUtil.GetString("ID_RB3789");
                                    System.Windows.Forms.MessageBox.Show(strText, strCaption);
									return bModified;
								}
								layerTR.IsFrozen = info.IsFrozen;
								bVpModified = true;
							}
							break;

							case 2:
							{
								layerTR.IsLocked = info.IsLocked;
								bVpModified = true;
							}
							break;

							case 4:
							{
                                // Opens a color dialog seeded with the layer's current color; a
                                // null result leaves the color unchanged, and a chosen color is
                                // copied back into info so the caller sees it.
                                Color color = ZwNetBase.GetColorFromColorDialog(ZwColorNet.GetColorOfLayer(layerId), false);
								if ( null != color )
								{
									layerTR.Color = color;
									info.LayerColor = System.Windows.Media.Color.FromArgb ( layerTR.Color.ColorValue.A, layerTR.Color.ColorValue.R, layerTR.Color.ColorValue.G, layerTR.Color.ColorValue.B );
								}
							}
							break;

                            case 5:
                            {
                                Editor ed = doc.Editor;
                                // The last argument forces the open even when the viewport is on a
                                // locked layer; with no current viewport id nothing changes and
                                // bVpModified stays false.
                                Viewport viewport = ed.CurrentViewportObjectId.IsNull ? null : trans.GetObject(ed.CurrentViewportObjectId, OpenMode.ForWrite, false, true) as Viewport;
                                if (null != viewport)
                                {
                                    ObjectId[] layerIds = { layerId };
                                    if (info.IsLayFrozen)
                                    {
                                        viewport.FreezeLayersInViewport(layerIds.GetEnumerator());
                                    }
                                    else
                                    {
                                        viewport.ThawLayersInViewport(layerIds.GetEnumerator());
                                    }

                                    bVpModified = true;
                                }
                            }
                            break;
						}

						bModified = true;

						// Whatever property was edited, a layer left frozen or off clears the
						// pickfirst set.
						if ( ( layerTR.IsFrozen ) || ( layerTR.IsOff ) )
						{
							doc.Editor.SetImpliedSelection ( ( SelectionSet )null );
						}

						// Cases 0, 1, 2 and a changed viewport set bVpModified; a color change
						// skips this regeneration.
						if ( bVpModified )
						{
							ObjectId[] layerIds = { layerId };
							ZwSoft.ZwCAD.ApplicationServices.Utilities.RegenLayers ( layerIds, 1 );
						}

						trans.Commit();
					}
					catch
					{
						// Any failure in the switch, the regeneration or the commit aborts the
						// transaction and reports false.
						bModified = false;
						trans.Abort();
					}
				}
			}

			// Focus returns to the drawing view and the display is synced only after a successful
			// commit.
			if ( bModified )
			{
				Utils.SetFocusToDwgView();
				Utils.SynchZcadDisplay();
			}

			return bModified;
        }

		/// <summary>
		/// Returns null for a null id, a non-ObjectId or an id that is not a layer record;
		/// otherwise a LayerInfo, empty if there is no drawing or either layer fails to open, and
		/// ObjectId is never filled in.
		/// </summary>
		public LayerInfo GetLayerById ( object sId )
		{
			if ( null == sId )
			{
				return null;
			}

			if ( !( sId is ObjectId ) )
			{
				return null;
			}

			LayerInfo layerInfo = new LayerInfo();

			if ( null == ZwDocNet.CurDwg() )
			{
				return layerInfo;
			}

			ZwSoft.ZwCAD.ApplicationServices.Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;
			ObjectId objLayerId = ( ObjectId )sId;

			object tm = ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable ( "TILEMODE" );
			LayerTableRecord Layertr = null;
            LayerTableRecord LayerZerotr = null;

			try
			{
				DBObject obj = objLayerId.Open ( OpenMode.ForRead );
				// Layer zero is opened too, and both must open for any field to be filled.
				DBObject objLayerZero = db.LayerZero.Open ( OpenMode.ForRead );
				if ( ( null != obj ) && ( null != objLayerZero ) )
				{
					Layertr = obj as LayerTableRecord;
					LayerZerotr = objLayerZero as LayerTableRecord;

					if ( null == Layertr )
					{
						obj.Close();
						return null;
					}

					layerInfo.LayerColor = System.Windows.Media.Color.FromArgb ( Layertr.Color.ColorValue.A, Layertr.Color.ColorValue.R, Layertr.Color.ColorValue.G, Layertr.Color.ColorValue.B );
					// In a paper-space layout (TILEMODE 0) only layer zero is shown black, keeping
					// its alpha; ids are matched by comparing their string forms without regard to
					// case.
					if ( 0 == Convert.ToInt32 ( tm ) )
					{
						ObjectId id = LayerZerotr.ObjectId;
						if ( string.Compare ( id.ToString(), Layertr.ObjectId.ToString(), true ) == 0 )
						{
							layerInfo.LayerColor = System.Windows.Media.Color.FromArgb ( Layertr.Color.ColorValue.A, 0, 0, 0 );
						}
					}

					layerInfo.LayerName = Layertr.Name;
					layerInfo.IsSwitchOn = Layertr.IsOff ? false : true;
					layerInfo.IsFrozen = Layertr.IsFrozen;
					layerInfo.IsLocked = Layertr.IsLocked;
					layerInfo.IsModified = Layertr.IsModified;
					layerInfo.IsLayFrozen = ZwDocNet.IsVpFrozen ( Layertr );
				}
				else
				{
					if ( null != obj )
					{
						obj.Close();
					}

					if ( null != objLayerZero )
					{
						objLayerZero.Close();
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Both records are closed here whenever their casts succeeded, including after the
				// early null return.
				if ( null != Layertr )
				{
					Layertr.Close();
				}

				if ( null != LayerZerotr )
				{
					LayerZerotr.Close();
				}
			}

			return layerInfo;
		}
	}
}
