using DevExpress.XtraRichEdit.Localization;

namespace valreza.Learning.WinForms.Lookups.Localization
{
    /// <summary>
    /// German text for the rich-text editor. Only cut, copy, paste and undo are covered, and any
    /// other command caption or description comes from the base localizer.
    /// </summary>
    public class GermanRichEditLocalizer : XtraRichEditLocalizer
    {
        public override string GetLocalizedString(XtraRichEditStringId id)
        {
            switch (id)
            {
                // Each command has a caption id and a separate description id, and both carry the
                // same word here.
                case XtraRichEditStringId.MenuCmd_CutSelection:
                    return "Ausschneiden";

                case XtraRichEditStringId.MenuCmd_CutSelectionDescription:
                    return "Ausschneiden";

                case XtraRichEditStringId.MenuCmd_CopySelection:
                    return "Kopieren";

                case XtraRichEditStringId.MenuCmd_CopySelectionDescription:
                    return "Kopieren";

                case XtraRichEditStringId.MenuCmd_Paste:
                    return "Einfügen";

                case XtraRichEditStringId.MenuCmd_PasteDescription:
                    return "Einfügen";

                case XtraRichEditStringId.MenuCmd_Undo:
                    return "Rückgängig";

                case XtraRichEditStringId.MenuCmd_UndoDescription:
                    return "Rückgängig";
            }
            // Every other XtraRichEditStringId falls through to the base localizer.
            return base.GetLocalizedString(id);
        }
    }
}
