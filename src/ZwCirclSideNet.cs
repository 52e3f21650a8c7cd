/*
 * Returns the integer from Utilities.CircleSide on request and holds two boolean flags beside it.
 */
using ZwSoft.ZwCAD.ApplicationServices;

namespace GarreBex
{
    public class ZwCirclSideNet
    {
        public bool bResetValue { get; set; }
        private bool bUpdate { get; set; }

        public ZwCirclSideNet()
        {
        }

        public int GetCurCircleSide()
        {
            return Utilities.CircleSide();
        }
    }
}
