using valreza.CaptureThis.Common.Presentation;

namespace valreza.Learning.Domain.Entities.DuplicateCheck
{

    /// <summary>
    /// represents the decision of what user gets by specified duplicate
    /// </summary>
    public enum DuplicateRecordAction
    {
        /// <summary>
        /// The numbering starts at 1, so 0 is not a defined action. The DisplayName text is what
        /// users see.
        /// </summary>
        [DisplayName("Keinen Hinweis anzeigen")]
        None = 1,
        [DisplayName("Hinweis anzeigen")]
        ShowMessage = 2,
        [DisplayName("Password abfragen")]
        RequestAdminLogin = 3,
        [DisplayName("Verweigern/Abbrechen")]
        Abort = 4


    }
}
