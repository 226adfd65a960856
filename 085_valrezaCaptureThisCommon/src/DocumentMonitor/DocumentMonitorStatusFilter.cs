/*
 * Models the document status choices of the document monitor, where each instance pairs a
 * translated display name with a Value member. GetValues builds one new instance per status and
 * resolves the translation service from the IoC kernel on every call. GetValue selects one of
 * these entries by enum.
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
    [Serializable]
    public class DocumentMonitorStatusFilter : ICloneable
    {
        #region Constructor
        private DocumentMonitorStatusFilter()
        {
        }

        /// <summary>
        /// Public constructor for outside callers; GetValues and Clone go through the private one
        /// with object initializers.
        /// </summary>
        public DocumentMonitorStatusFilter(string displayName, Value valueType) : this()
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
            // Copies the two properties; the display name is kept as it was already translated.
            return new DocumentMonitorStatusFilter {DisplayName = DisplayName, ValueType = ValueType};
        }
        #endregion

        #region Static Methods
        public static DocumentMonitorStatusFilter GetValue(Value typeEnum)
        {
            var allValues = GetValues();
            // All eight Value members appear in GetValues, so First finds a match for every
            // defined member; an undefined cast number such as (Value)99 throws
            // InvalidOperationException.
            return allValues.First(v => v.ValueType == typeEnum);
        }

        public static List<DocumentMonitorStatusFilter> GetValues()
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // The list starts with Ready, Wait, InProcessing, so its order is not the numeric
            // order of the enum.
            return new List<DocumentMonitorStatusFilter>
            {
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Bereit), ValueType = Value.Ready },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Wartend), ValueType = Value.Wait },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_In_Bearbeitung), ValueType = Value.InProcessing },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Angehalten), ValueType = Value.Suspended },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Abgelehnt), ValueType = Value.Rejected },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Exported), ValueType = Value.Exported },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Fehlerhaft), ValueType = Value.Error },
                new DocumentMonitorStatusFilter { DisplayName = translationService.Translate(TranslationKeys.DocumentState_Gelöscht), ValueType = Value.Deleted }
            };
        }
        #endregion

        #region Properties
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
            /// No explicit numbers are given, so declaration order sets them, from Ready at 0 to
            /// Wait at 7.
            /// </summary>
            Ready,
            InProcessing,
            Suspended,
            Exported,
            Error,
            Deleted,
            Rejected,
            Wait
        }
        private static DocumentMonitorColumnFilter _defaultValueType;
    }
}
