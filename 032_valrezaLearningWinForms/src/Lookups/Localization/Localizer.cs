/*
 * Installs the German grid, editor and rich-text localizers as the DevExpress-wide active
 * localizers when given the code "1031", and throws NotImplementedException for any other code,
 * null included.
 */
using DevExpress.Utils.Localization;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraRichEdit.Localization;
using System;

namespace valreza.Learning.WinForms.Lookups.Localization
{
    public static class Localizer
    {
        public static void SetDevExpressLocalizers(string regioCode)
        {
            switch (regioCode)
            {
                case "1031":
                    GridLocalizer.Active = new GermanGridLocalizer();
                    // Written fully qualified because, inside this namespace, the simple name
                    // Localizer resolves to this static class.
                    DevExpress.XtraEditors.Controls.Localizer.Active = new GermanLocalizer();
                    XtraLocalizer<XtraRichEditStringId>.Active = new GermanRichEditLocalizer();
                    break;

                default:
                    throw new NotImplementedException("Regio-Code " + regioCode +
                                                      " ist in der Lokalisierung noch nicht vorhanden.");
            }
        }
    }
}
