using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

namespace GarreBex
{
    /// <summary>
    /// The active drawing and its pickfirst selection, as the ribbon's controls read them.
    /// </summary>
    public static class ZwDocNet
    {
        /// <summary>
        /// The active document's database, or null when no drawing is open.
        /// </summary>
        public static Database CurDwg()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            return ( null == doc ) ? null : doc.Database;
        }

        /// <summary>
        /// The pickfirst selection, or null when nothing is selected or no drawing is open.
        /// </summary>
        public static SelectionSet ImpliedSelection
        {
            get
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if ( null == doc )
                {
                    return null;
                }

                PromptSelectionResult result = doc.Editor.SelectImplied();
                return ( PromptStatus.OK == result.Status ) ? result.Value : null;
            }
        }

        public static bool IsObjectSelected()
        {
            SelectionSet SSet = ImpliedSelection;
            return ( null != SSet ) && ( SSet.Count > 0 );
        }

        /// <summary>
        /// True when the layer is frozen in the current layout viewport; false where there is none.
        /// </summary>
        public static bool IsVpFrozen ( LayerTableRecord layerTR )
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if ( ( null == doc ) || ( null == layerTR ) || doc.Editor.CurrentViewportObjectId.IsNull )
            {
                return false;
            }

            DBObject dbObj = doc.Editor.CurrentViewportObjectId.Open ( OpenMode.ForRead );
            Viewport viewport = dbObj as Viewport;
            bool bFrozen = ( null != viewport ) && viewport.IsLayerFrozenInViewport ( layerTR.ObjectId );
            dbObj.Close();
            return bFrozen;
        }

        /// <summary>
        /// Drops from the pickfirst selection every entity whose layer is locked, so that the
        /// caller can open the rest for write.
        /// </summary>
        public static void RemoveObjectsOnLockedLayer ( Transaction trans )
        {
            SelectionSet SSet = ImpliedSelection;
            if ( null == SSet )
            {
                return;
            }

            List<ObjectId> keptIds = new List<ObjectId>();
            foreach ( ObjectId objId in SSet.GetObjectIds() )
            {
                Entity entity = trans.GetObject ( objId, OpenMode.ForRead ) as Entity;
                LayerTableRecord layerTR = ( null == entity ) ? null : trans.GetObject ( entity.LayerId, OpenMode.ForRead ) as LayerTableRecord;
                if ( ( null == layerTR ) || !layerTR.IsLocked )
                {
                    keptIds.Add ( objId );
                }
            }

            if ( keptIds.Count < SSet.Count )
            {
                Application.DocumentManager.MdiActiveDocument.Editor.SetImpliedSelection ( keptIds.ToArray() );
            }
        }
    }
}
