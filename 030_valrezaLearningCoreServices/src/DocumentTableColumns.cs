/*
 * Holds the string keys used to read document properties (AccessMapping) and the column captions
 * shown for them in a grid (DisplayMapping), and translates one into the other. Many
 * DisplayMapping captions are German text. GetDisplayMappingByAccessMapping compares a key against
 * a fixed set of AccessMapping constants and returns the matching caption, or an empty string when
 * there is no branch for it.
 */
namespace valreza.Learning.Core.Services
{
    using valreza.Translation;

    /// <summary>
    /// The class has no fields, so an instance is needed only to call
    /// GetDisplayMappingByAccessMapping; the nested classes are used through their static members.
    /// </summary>
    public class DocumentTableColumns
    {
        /// <summary>
        /// Access properties on Documents.
        /// </summary>
        public class AccessMapping
        {
            /// <summary>
            /// Gets a value indicating whether the document is selected or not.
            /// </summary>
            public const string Selected = "Selected";

            /// <summary>
            /// Gets the id of the document in the archive.
            /// </summary>
            public const string ArchiveId = "Id";

            /// <summary>
            /// Because these are const fields, their text is copied into every assembly that reads
            /// them at compile time, so changing a value needs those callers rebuilt too.
            /// </summary>
            public const string Barcode = "Barcode";

            /// <summary>
            /// Gets the debitor number of the sender.
            /// </summary>
            public const string SenderNumber = "SenderNumber";

            /// <summary>
            /// Gets the name of the sender.
            /// </summary>
            public const string SenderName = "SenderName";

            public const string CreationTime = "CreationTime";

            /// <summary>
            /// Gets the client id.
            /// </summary>
            public const string ClientId = "__ClientId";

            public const string ExportSource = "ExportSource";

            /// <summary>
            /// is DocumentContainer.LastChangeOn not temporary change tracking information.
            /// </summary>
            public const string LastChangeOn = "LastChangeOn";

            /// <summary>
            /// Gets a value indicating whether workcube row is locked.
            /// </summary>
            public const string Lock = "Lock";

            /// <summary>
            /// Gets the printable string representation of the current step.
            /// </summary>
            public const string WorkingStep = "NextStep";

            /// <summary>
            /// Gets the readable string representation of a <see cref="DocumentState"/>.
            /// </summary>
            public const string DocumentState = "Status";

            /// <summary>
            /// Gets hint for the user, why this documents doesn't pass the current step..
            /// </summary>
            public const string DocumentIssue = "Issue";

            /// <summary>
            /// Has the same text, including the double underscore prefix, as
            /// DisplayMapping.DocumentIssueTooltip, so one string serves as both key and caption.
            /// </summary>
            public const string DocumentIssueTooltip = "__DocumentIssueTooltip";

            /// <summary>
            /// Gets the name of the user, which has locked this document.
            /// </summary>
            public const string AssignedUser = "AssignedUser";

            /// <summary>
            /// Gets the assigned <see cref="Doctype">Doctype</see>.
            /// </summary>
            public const string DocumentType = "DocType";

            /// <summary>
            /// Gets the assigned <see cref="DocumentInputType">DocumentInputType</see>.
            /// </summary>
            public const string DocumentInputType = "DocumentInputType";

            /// <summary>
            /// Keys with a double underscore prefix have no branch in
            /// GetDisplayMappingByAccessMapping and so always map to an empty caption.
            /// </summary>
            public const string DocumentInputTypeKey = "__DocumentInputTypeKey";

            /// <summary>
            /// The ten custom info fields follow one pattern with the number appended, and none of
            /// them has a caption in DisplayMapping.
            /// </summary>
            public const string CustomInfoField1 = "CustomInfoField1";

            public const string CustomInfoField2 = "CustomInfoField2";

            public const string CustomInfoField3 = "CustomInfoField3";

            public const string CustomInfoField4 = "CustomInfoField4";

            public const string CustomInfoField5 = "CustomInfoField5";

            public const string CustomInfoField6 = "CustomInfoField6";

            public const string CustomInfoField7 = "CustomInfoField7";

            public const string CustomInfoField8 = "CustomInfoField8";

            public const string CustomInfoField9 = "CustomInfoField9";

            public const string CustomInfoField10 = "CustomInfoField10";

            public const string DocumentFormat = "DocumentFormat";

            public const string RejectingComment = "RejectingComment";

            public const string CompanyOrganizationvalreZa2 = "CompanyOrganizationvalreZa2";

            /// <summary>
            /// The companion key's text is a double underscore plus the plain name, without the Key
            /// suffix the constant's name carries; the same holds for organizations 3 to 7 and for
            /// PersonalAccountKey.
            /// </summary>
            public const string CompanyOrganizationvalreZa2Key = "__CompanyOrganizationvalreZa2";

            public const string CompanyOrganizationvalreZa3 = "CompanyOrganizationvalreZa3";

            public const string CompanyOrganizationvalreZa3Key = "__CompanyOrganizationvalreZa3";

            public const string CompanyOrganizationvalreZa4 = "CompanyOrganizationvalreZa4";

            public const string CompanyOrganizationvalreZa4Key = "__CompanyOrganizationvalreZa4";

            public const string CompanyOrganizationvalreZa5 = "CompanyOrganizationvalreZa5";

            public const string CompanyOrganizationvalreZa5Key = "__CompanyOrganizationvalreZa5";

            public const string CompanyOrganizationvalreZa6 = "CompanyOrganizationvalreZa6";

            public const string CompanyOrganizationvalreZa6Key = "__CompanyOrganizationvalreZa6";

            public const string CompanyOrganizationvalreZa7 = "CompanyOrganizationvalreZa7";

            public const string CompanyOrganizationvalreZa7Key = "__CompanyOrganizationvalreZa7";

            /// <summary>
            /// Checked first in GetDisplayMappingByAccessMapping and mapped explicitly to an empty
            /// caption.
            /// </summary>
            public const string PersonalAccount = "PersonalAccount";

            public const string PersonalAccountKey = "__PersonalAccount";
        }

        /// <summary>
        /// Diplay properties that are used in order to show on grid.
        /// </summary>
        public class DisplayMapping
        {
            /// <summary>
            /// Unlike the other members this is static readonly rather than const, so its value is
            /// taken from TranslationKeys when the class is initialised, not fixed into callers at
            /// compile time.
            /// </summary>
            public static readonly string DocumentIssue = TranslationKeys.Hinweis;

            /// <summary>
            /// Same text as AccessMapping.ArchiveId, so the Id column uses its key as its caption.
            /// </summary>
            public const string ArchiveId = "Id";

            public const string Barcode = "Barcode";

            public const string SenderNumber = "Absendernummer";

            public const string SenderName = "Absendername";

            public const string CreationTime = "Erstellt am";

            public const string LastChangeOn = "Zuletzt bearbeitet";

            public const string AssignedUser = "Zugewiesen an";

            /// <summary>
            /// Gets the assigned <see cref="Doctype">Doctype</see>.
            /// </summary>
            public const string DocumentType = "Dokumenttyp";

            /// <summary>
            /// Gets the assigned <see cref="DocumentInputType">DocumentInputType</see>.
            /// </summary>
            public const string DocumentInputType = "Dokumenteneingangstyp";

            /// <summary>
            /// Same value as AccessMapping.ClientId; ClientName below has no AccessMapping
            /// counterpart and is never returned by GetDisplayMappingByAccessMapping.
            /// </summary>
            public const string ClientId = "__ClientId";

            public const string ClientName = "Mandant";

            public const string ExportSource = "Exportquelle";

            /// <summary>
            /// Gets the readable string representation of a <see cref="DocumentState"/>.
            /// </summary>
            public const string DocumentState = "Status";

            /// <summary>
            /// Gets the printable string representation of the current step.
            /// </summary>
            public const string WorkingStep = "Station";

            public const string DocumentIssueTooltip = "__DocumentIssueTooltip";
        }

        /// <summary>
        /// Compares with string equality, which is ordinal and case sensitive: "NextStep" gives
        /// "Station" and "Id" gives "Id", but "nextstep" or a null key gives an empty string. Only
        /// eight keys have a branch; every other key, including Barcode, SenderName and
        /// DocumentType, falls to the final empty result.
        /// </summary>
        public string GetDisplayMappingByAccessMapping(string accessMapping)
        {
            // PersonalAccount returns the same empty string as an unknown key, so the result alone
            // does not tell the two apart.
            if (AccessMapping.PersonalAccount == accessMapping)
            {
                return string.Empty;
            }
            else if (AccessMapping.ExportSource == accessMapping)
            {
                return DisplayMapping.ExportSource;
            }
            else if (AccessMapping.LastChangeOn == accessMapping)
            {
                return DisplayMapping.LastChangeOn;
            }
            else if (AccessMapping.CreationTime == accessMapping)
            {
                return DisplayMapping.CreationTime;
            }
            else if (AccessMapping.DocumentIssue == accessMapping)
            {
                // The one result read from a static readonly field, so it returns whatever text
                // TranslationKeys.Hinweis held when DisplayMapping was initialised.
                return DisplayMapping.DocumentIssue;
            }
            else if (AccessMapping.ArchiveId == accessMapping)
            {
                return DisplayMapping.ArchiveId;
            }
            else if (AccessMapping.DocumentState == accessMapping)
            {
                return DisplayMapping.DocumentState;
            }
            else if (AccessMapping.WorkingStep == accessMapping)
            {
                return DisplayMapping.WorkingStep;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
