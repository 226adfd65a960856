/*
 * Provides two choice lists for time filtering in the document monitor: which timestamp column to
 * filter on and which time range to apply. Both classes follow the same pattern and have only a
 * private constructor. Instances therefore come from Clone or from GetValues, which resolves the
 * translation service through the IoC kernel and builds new translated entries on each call.
 * GetValue picks an entry by enum using First.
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
    public class DocumentMonitorTimeColumnFilter : ICloneable
    {
        #region Constructor

        /// <summary>
        /// Because this is the only constructor and it is private, outside code cannot create
        /// instances with arbitrary name and value pairs.
        /// </summary>
        private DocumentMonitorTimeColumnFilter()
        {
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return DisplayName;
        }

        public object Clone()
        {
            return new DocumentMonitorTimeColumnFilter {DisplayName = DisplayName, ValueType = ValueType};
        }

        #endregion

        #region Static Methods

        public static DocumentMonitorTimeColumnFilter GetValue(Value typeEnum)
        {
            var allValues = GetValues();
            // Both enum members are listed in GetValues, so this finds CreationTime and
            // LastChangeOn; any other number cast to Value throws InvalidOperationException.
            return allValues.First(v => v.ValueType == typeEnum);
        }

        public static List<DocumentMonitorTimeColumnFilter> GetValues()
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // CreationTime and LastChangeOn share names with members of
            // DocumentMonitorColumnFilter.Value, but the two enums are separate types with
            // different numbers.
            return new List<DocumentMonitorTimeColumnFilter>
            {
                new DocumentMonitorTimeColumnFilter {DisplayName = translationService.Translate(TranslationKeys.CreationTime), ValueType = Value.CreationTime},
                new DocumentMonitorTimeColumnFilter {DisplayName = translationService.Translate(TranslationKeys.LastChangeOn), ValueType = Value.LastChangeOn},
            };
        }

        #endregion

        #region Properties

        public Value ValueType { get; private set; }
        public string DisplayName { get; private set; }

        #endregion

        public enum Value
        {
            CreationTime,
            LastChangeOn
        }
    }

    /// <summary>
    /// Range choices for the time filter; each instance holds a translated label and a Value
    /// member.
    /// </summary>
    public class DocumentMonitorTimeFilter : ICloneable
    {
        #region Constructor

        private DocumentMonitorTimeFilter()
        {
        }

        #endregion

        #region Public Methods

        public override string ToString()
        {
            return DisplayName;
        }

        public object Clone()
        {
            // Copies the label and value into a new instance through the private constructor.
            return new DocumentMonitorTimeFilter {DisplayName = DisplayName, ValueType = ValueType};
        }

        #endregion

        #region Static Methods

        public static DocumentMonitorTimeFilter GetValue(Value typeEnum)
        {
            var allValues = GetValues();
            // TwelfHours has no entry in GetValues, so GetValue(Value.TwelfHours) throws
            // InvalidOperationException, as does any undefined number.
            return allValues.First(v => v.ValueType == typeEnum);
        }

        public static List<DocumentMonitorTimeFilter> GetValues()
        {
            var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            // Entries are listed in their own order (Any, Today, Current_Week, ...), which differs
            // from enum order: Today is fifth in the enum, numbered 4, but second here.
            return new List<DocumentMonitorTimeFilter>
            {
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Any), ValueType = Value.Any},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Today), ValueType = Value.Today},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Current_Week), ValueType = Value.Current_Week},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_Week), ValueType = Value.Last_Week},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Current_Month), ValueType = Value.Current_Month},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_30_Days), ValueType = Value.Last_30_Days},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_Month), ValueType = Value.Last_Month},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_90_Days), ValueType = Value.Last_90_Days},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_180_Days), ValueType = Value.Last_180_Days},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Current_Year), ValueType = Value.Current_Year},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_365_Days), ValueType = Value.Last_365_Days},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Last_Year), ValueType = Value.Last_Year},
                new DocumentMonitorTimeFilter {DisplayName = translationService.Translate(TranslationKeys.Between), ValueType = Value.Between},
            };
        }

        #endregion

        #region Properties

        public Value ValueType { get; private set; }
        public string DisplayName { get; private set; }

        #endregion

        public enum Value
        {
            /// <summary>
            /// Values follow declaration order: Any is 0, Today is 4, Between is 8 and TwelfHours
            /// is 13.
            /// </summary>
            Any,
            Current_Week,
            Current_Month,
            Current_Year,
            Today,
            Last_Year,
            Last_Month,
            Last_Week,
            Between,
            Last_30_Days,
            Last_90_Days,
            Last_180_Days,
            Last_365_Days,
            TwelfHours
        }
    }
}
