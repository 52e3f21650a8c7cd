using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;

namespace GarreBex
{
    /// <summary>
    /// Colours of the drawing's objects, for the ribbon's colour controls.
    /// </summary>
    public static class ZwColorNet
    {
        /// <summary>
        /// The layer's colour, or null when the id is not a layer's.
        /// </summary>
        public static Color GetColorOfLayer ( ObjectId layerId )
        {
            DBObject dbObj = layerId.Open ( OpenMode.ForRead );
            LayerTableRecord layerTR = dbObj as LayerTableRecord;
            Color color = ( null == layerTR ) ? null : layerTR.Color;
            dbObj.Close();
            return color;
        }
    }
}
