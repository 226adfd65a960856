/*
 * When the user leaves the Freigabenummer field and its internal value is a row with row data, up
 * to four values from that row are copied into other fields, each marked SafeByCompletion. The
 * base handler then always gets the event. Two keys land in fields of another name: Kennzeichen
 * fills KFZ Kennzeichen and Kilometerstand fills Laufleistung.
 */
using valreza.Translation;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Maintenance.Completion
{
    [Programmability("Wartungsrechnungs Erfassungs Schnittstelle")]
    public class CompletionEvents : CompletionEventBase
    {
        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {
            if (e.Field != null)
            {
                if (e.Field.Name == "Freigabenummer")
                {
                    // The as cast gives null for any value that is not an IValueRow, so a typed-in
                    // value with no row behind it copies nothing.
                    IValueRow internalValue = e.InternalValue as IValueRow;
                    if (internalValue != null)
                    {
                        if (internalValue.RowData != null)
                        {
                            // Each key is tested on its own, so a key missing from the row leaves
                            // its target field as it was.
                            if (internalValue.RowData.ContainsKey("Kennzeichen"))
                                this.SetFieldValue("KFZ Kennzeichen", internalValue.RowData["Kennzeichen"], ValidityContainer.SafeByCompletion);

                            if (internalValue.RowData.ContainsKey("Fahrgestellnummer"))
                                this.SetFieldValue("Fahrgestellnummer", internalValue.RowData["Fahrgestellnummer"], ValidityContainer.SafeByCompletion);

                            if (internalValue.RowData.ContainsKey("Kilometerstand"))
                                this.SetFieldValue("Laufleistung", internalValue.RowData["Kilometerstand"], ValidityContainer.SafeByCompletion);

                            if (internalValue.RowData.ContainsKey("Freigabebetrag"))
                                this.SetFieldValue("Freigabebetrag", internalValue.RowData["Freigabebetrag"], ValidityContainer.SafeByCompletion);
                        }
                    }
                }
            }

            base.OnFieldLeaving(sender, e);
        }
    }
}
