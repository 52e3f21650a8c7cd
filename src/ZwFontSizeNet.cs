using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Internal;

namespace GarreBex
{
    public class ZwFontSizeNet
    {
     
        public bool NeedSetValue { get; set; }
        public ZwFontSizeNet()
        {
            NeedSetValue = true;
        }
        public void SetDisplayTextSize(string textsize)
        {
            ZwSoft.ZwCAD.ApplicationServices.Document curDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (DocumentLock docLock = curDoc.LockDocument())
            {
                ZwSoft.ZwCAD.ApplicationServices.Application.SetSystemVariable("TEXTSIZE", Convert.ToDouble(textsize));
            }
        }
        public string GetDisplayTextSize()
        {
            double textsize = Convert.ToDouble(ZwSoft.ZwCAD.ApplicationServices.Application.GetSystemVariable("TEXTSIZE"));
            // Shows at most four decimals and drops trailing zeros, so 2.5 gives "2.5" and
            // 0.123456 gives "0.1235".
            return string.Format("{0:0.####}", textsize);
        }
    }

   
}
