/*
 * Models the selectable filter columns of the document monitor as objects that pair a translated
 * display name with an enum value. GetValues builds fresh instances on each call and asks the IoC
 * kernel for the translation service to label four of the enum members. GetValue picks one of
 * those four by enum. The enum also lists further column identifiers that have no entry in
 * GetValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.Translation;
using valreza.Translation.Service;
using Ninject;

namespace valreza.CaptureThis.Common.DocumentMonitor
{
    /// <summary>
    ///     Entspricht den Spalten im DocumentMonitor, die aus der Documents Tabelle generiert werden.
    ///     Nach diesen Spalten wird im RegEx/SQL gefiltert.
    /// </summary>
    [Serializable]
    public class DocumentMonitorColumnFilter : ICloneable
    {
        #region Constructor
        /// <summary>
        /// Beinhaltet die konstanten Spaten des DocumentMonitors
        /// </summary>
        private DocumentMonitorColumnFilter()
        {
        }

        /// <summary>
        /// Sets both properties; GetValues and Clone instead use the private parameterless
        /// constructor with object initializers.
        /// </summary>
        public DocumentMonitorColumnFilter(string displayName, Value valueType) : this()
        {
            DisplayName = displayName;
            ValueType = valueType;
        }
        #endregion

        #region Public Methods
        public override string ToString()
        {
            return DisplayName;
        }
        public object Clone()
        {
            // Copies both properties into a new instance; because DisplayName is already a
            // translated string, the copy keeps that text rather than translating again.
            return new DocumentMonitorColumnFilter {DisplayName = DisplayName, ValueType = ValueType};
        }
        #endregion

        #region Static Methods
        public static DocumentMonitorColumnFilter GetValue(Value typeEnum)
        {
            var allValues = GetValues();
            // First throws InvalidOperationException when the enum value is not among the four
            // built by GetValues, so GetValue(Value.Id) or GetValue(Value.Status) throws, while
            // GetValue(Value.Barcode) succeeds.
            return allValues.First(v => v.ValueType == typeEnum);
        }

        public static List<DocumentMonitorColumnFilter> GetValues()
        {
            // Because the service is resolved on each call, the display names follow the
            // translation current at call time, and every call returns new objects, so the results
            // of two calls are not reference-equal.
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            return new List<DocumentMonitorColumnFilter>
            {
                new DocumentMonitorColumnFilter { DisplayName = translationService.Translate(TranslationKeys.Barcode), ValueType = Value.Barcode },
                new DocumentMonitorColumnFilter { DisplayName = translationService.Translate(TranslationKeys.Absendernummer), ValueType = Value.SenderNumber },
                new DocumentMonitorColumnFilter { DisplayName = translationService.Translate(TranslationKeys.Absendername), ValueType = Value.SenderName },
                new DocumentMonitorColumnFilter { DisplayName = translationService.Translate(TranslationKeys.Volltext), ValueType = Value.Fulltext },
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Private setters keep both values fixed for code outside this class once an instance is
        /// built.
        /// </summary>
        public Value ValueType { get; private set; }
        public string DisplayName { get; private set; }
        #endregion

        /// <summary>
        /// IST NICHT DEPRECATED! Wird im regex/SQL Stringbuilder noch gebraucht
        /// </summary>
        [Serializable]
        public enum Value
        {
            /// <summary>
            /// Declaration order sets the numbers: SearchAllColumns is 0, Id is 1, Barcode is 2 and
            /// so on, so inserting a member shifts every value after it.
            /// </summary>
            SearchAllColumns = 0, // dummy, damit die anderen den Wert nicht bereits für Properties vergeben haben!
            Id,
            Barcode,
            SenderNumber,
            SenderName,
            CustomInfoField1,
            CustomInfoField2,
            CustomInfoField3,
            CustomInfoField4,
            CustomInfoField5,
            CustomInfoField6,
            CustomInfoField7,
            CustomInfoField8,
            CustomInfoField9,
            CustomInfoField10,
            __CompanyOrganizationvalreZa2,
            CompanyOrganizationvalreZa2,
            __CompanyOrganizationvalreZa3,
            CompanyOrganizationvalreZa3,
            __CompanyOrganizationvalreZa4,
            CompanyOrganizationvalreZa4,
            __CompanyOrganizationvalreZa5,
            CompanyOrganizationvalreZa5,
            __CompanyOrganizationvalreZa6,
            CompanyOrganizationvalreZa6,
            __CompanyOrganizationvalreZa7,
            CompanyOrganizationvalreZa7,
            Fulltext,
            ArchivId,
            Filename,
            // further columns of the view V_DocumentMonitor that the monitor selects by name
            CreationTime,
            LastChangeOn,
            AssignedUser,
            DocType,
            DocumentFormat,
            DocumentInputType,
            PersonalAccount,
            Status,
            NextStep,
            RejectingComment,
            ClientId,
        }
        private static DocumentMonitorColumnFilter _defaultValueType;
    }
}
