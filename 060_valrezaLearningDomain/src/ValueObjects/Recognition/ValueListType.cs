/*
 * Pairs a value-list kind from the nested Value enum with a translated display name. Instances can
 * only be made inside the class, by GetValueTypes and Clone. GetValueTypes resolves the
 * translation service from the Ninject kernel on every call and builds a fresh list of eight
 * entries, SimpleList through Custom. GetValueType and DefaultValueType both pick from that list.
 * The remaining enum members have no entry in it.
 */
using valreza.Translation.Service;
using valreza.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    [Serializable]
    public class ValueListType : ICloneable
    {
        private ValueListType.Value _valueType;
        private string _displayName;

        public ValueListType.Value ValueType
        {
            get { return _valueType; }
            private set { _valueType = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            private set { _displayName = value; }
        }

        private ValueListType()
        {
        }
        /// <summary>
        /// Returns the translated name, so anything that shows these objects through ToString shows
        /// DisplayName.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Members carry explicit numbers from 1 to 46 without gaps. One member is named Value like
        /// the enum itself, so it is written ValueListType.Value.Value.
        /// </summary>
        [Serializable]
        public enum Value
        {
            SimpleList = 1,
            ListWithSynonyms = 2,
            ListWithDescription = 3,
            ListWithDescriptionAndSynonyms = 4,
            CheckboxList = 5,
            CheckboxListWithSynonyms = 6,
            Database = 7,
            Custom = 8,
            Group = 9,
            Value = 10,
            // used by the learning services (030)
            Abb = 11,
            NormalKeyValue = 12,
            Standard = 13,
            // used by the completion screens (130)
            Column = 14,
            // list kinds that the version updater's steps create and check (046)
            ATLASFastValueList = 15,
            CIArticlesWithSearchText = 16,
            CaptureThis = 17,
            CompleteValueList = 18,
            Datum = 19,
            Defaultlist = 20,
            DirectValueList = 21,
            Domain = 22,
            EditorAdressbook = 23,
            External = 24,
            GeneralPurposeValueList = 25,
            Key = 26,
            List = 27,
            Lookup = 28,
            LookupList = 29,
            Manually = 30,
            Material = 31,
            PersonalAccount = 32,
            RamCstColumn = 33,
            ReceiverContract = 34,
            Recognition = 35,
            ReferenceText = 36,
            ReferenceValue = 37,
            Schluesseldatei = 38,
            Selection = 39,
            Static = 40,
            StaticScoreLookup = 41,
            ValueZuordnung = 42,
            Values = 43,
            Vendor = 44,
            WORDFINDER = 45,
            WithoutCountryColumn = 46
        }
        #region ICloneable Members

        /// <summary>
        /// Copies kind and display name into a new instance; the name is copied as it is, not
        /// translated again.
        /// </summary>
        public object Clone()
        {
            ValueListType clone = new ValueListType()
            {
                DisplayName = this.DisplayName,
                ValueType = this.ValueType,
            };
            return clone;
        }

        #endregion

        /// <summary>
        /// Backing field for DefaultValueType, filled on first read.
        /// </summary>
        private static ValueListType _defaultValueType;
        /// <summary>
        /// Returns the SimpleList entry, built and translated on first access and then kept in the
        /// static field. Later reads therefore return the same instance with the display name from
        /// that first translation. If no SimpleList entry were found, the field would stay null and
        /// the lookup would run again on the next read.
        /// </summary>
        public static ValueListType DefaultValueType
        {
            get
            {
                var result = _defaultValueType;
                if (result == null)
                {
                    result = GetValueTypes().FirstOrDefault(x => x.ValueType == ValueListType.Value.SimpleList); // Erster Eintrag
                    _defaultValueType = result;
                }
                return result;
            }
        }
        /// <summary>
        /// Builds the whole list and returns the entry for typeEnum. First throws
        /// InvalidOperationException for the 38 enum members outside the eight listed kinds:
        /// Database works, but Column throws.
        /// </summary>
        public static ValueListType GetValueType(Value typeEnum)
        {
            List<ValueListType> resultList = GetValueTypes();
            return resultList.First(v => v.ValueType == typeEnum);
        }

        /// <summary>
        /// Every call creates new objects, so two lookups of the same kind yield different
        /// instances. Compare them by ValueType, not by reference.
        /// </summary>
        public static List<ValueListType> GetValueTypes()
        {
            // Resolved from the IoC kernel at call time; every DisplayName below comes from this
            // service's Translate for its key.
            ITranslationService translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
            return new List<ValueListType>()
                       {
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Einfache_Werteliste),
                               ValueType = ValueListType.Value.SimpleList
                           },
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Werteliste_mit_Synonymen),
                               ValueType = ValueListType.Value.ListWithSynonyms
                           },
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Werteliste_mit_Bezeichnung),
                               ValueType = ValueListType.Value.ListWithDescription
                           },
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Werteliste_mit_Bezeichnung_Synonym),
                               ValueType = ValueListType.Value.ListWithDescriptionAndSynonyms
                           },
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Checkboxliste),
                               ValueType = ValueListType.Value.CheckboxList
                           },
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Checkboxliste_mit_Synonymen),
                               ValueType = ValueListType.Value.CheckboxListWithSynonyms
                           },
                           new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Datenbank),
                               ValueType = ValueListType.Value.Database
                           },
                            new ValueListType()
                           {
                               DisplayName = translationService.Translate(TranslationKeys.Benutzerdefiniert),
                               ValueType = ValueListType.Value.Custom
                           },
                       };
        }

    }
}
