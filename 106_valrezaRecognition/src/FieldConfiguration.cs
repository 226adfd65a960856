using System;
using System.ComponentModel;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.CaptureThis.Common.Validation;
using valreza.Recognition.ConfigurationForms;
using valreza.Recognition.ResultMerger;

namespace valreza.Recognition
{
    using valreza.AF.Common.Attributes;
    using valreza.AF.Common.Recognition;

    /// <summary>
    /// Fieldconfiguration
    /// </summary>
    [Serializable]
    public class FieldConfiguration : ICloneable, IEquatable<FieldConfiguration>
    {
        /// <summary>
        /// CurrentIndex carries no serialization attribute, but it takes part in Clone and Equals.
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Diese Property setzt bei der Erkennung, ob ein Feld Pflichtfeld ist oder nicht.
        /// </summary>
        private bool required = true;

        /// <summary>
        /// The field must be valid
        /// </summary>
        private bool mustBeValid = true;

        /// <summary>
        /// Field configures if this item can be multiple realized.
        /// </summary>
        private bool multiField = false;

        /// <summary>
        /// The Item Name
        /// </summary>
        private string itemName = "Field";

        /// <summary>
        /// The Export Name
        /// </summary>
        private string exportName = "";

        /// <summary>
        /// The default value for recognition
        /// </summary>
        private string defaultValue = "";

        /// <summary>
        /// The Amount Default
        /// </summary>
        private bool amountDefault = false;

        /// <summary>
        /// The Word Type for the common and unified recognition
        /// </summary>
        private WordType wordType;

        /// <summary>
        /// The Field Type
        /// </summary>
        private FieldType fieldType;

        /// <summary>
        /// The Merge Set Guid
        /// </summary>
        private Guid mergeSet = new Guid();

        /// <summary>
        /// The Merge Types
        /// </summary>
        private MergeType[] mergetypes = null;

        /// <summary>
        /// The Export for Doctypes
        /// </summary>
        private string[] exportForDoctypes = null;

        /// <summary>
        /// The Priorized Doctypes
        /// </summary>
        private string[] priorizedDoctypes = null;

        /// <summary>
        /// The searching mode in multipage situations
        /// </summary>
        private EMultiPageSearchType multiPageSearch;

        /// <summary>
        /// The IPostOCRProcessor
        /// </summary>
        internal IPreCorrectionProvider postCorrection;

        /// <summary>
        /// The Get from Field
        /// </summary>
        private string getFromField = null;

        /// <summary>
        /// Return an object representing the current instance
        /// </summary>
        /// <returns>The item name</returns>
        public override string ToString()
        {
            // The display text is the item name, so a field whose ItemName was set to null shows
            // as null.
            return ItemName;
        }

        /// <summary>
        /// Gets or sets the Index for the Current Method
        /// </summary>
        public int CurrentIndex
        {
            get { return currentIndex; }
            set { currentIndex = value; }
        }

        /// <summary>
        /// Diese Property setzt bei der Erkennung, ob ein Feld Pflichtfeld ist oder nicht.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Ist das Feld ein Pflichtfeld?", 2)]
        public bool Required
        {
            // Required and MustBeValid both start as true. A new field is therefore mandatory and
            // must validate unless it is configured otherwise.
            get { return required; }
            set { required = value; }
        }

        /// <summary>
        /// Gets or sets if the value should be a valid value
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Muss das Feld valide sein wenn es vorhanden ist?", 2)]
        public bool MustBeValid
        {
            get { return mustBeValid; }
            set { mustBeValid = value; }
        }

        /// <summary>
        /// Field can contain multiple words.
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Kann das Feld mehrfach vorkommen:", 1)]
        public bool MultiField
        {
            get { return multiField; }
            set { multiField = value; }
        }

        /// <summary>
        /// This name is shown on the recognition form
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Der Name des konfigurierten Feldes:", 0, "RenameFields")]
        [SerializeToScript(null)]
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        /// <summary>
        /// This name is used for export fields the field name is used.
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Der Export Name des Feldes:", 1)]
        [SerializeToScript(null)]
        public string ExportName
        {
            get { return exportName; }
            set { exportName = value; }
        }

        /// <summary>
        /// The word type
        /// </summary>
        [SerializeToScript(typeof(WordType))]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Die Länge der möglichen Treffer:", 4)]
        public WordType Wordtype
        {
            get { return wordType; }
            set { wordType = value; }
        }

        /// <summary>
        /// The field type
        /// </summary>
        [SerializeToScript(typeof(FieldType))]
        [ShowConfiguration(typeof(EnumConfiguration), "", "", "Der Feldtyp für die Erkennung:", 3)]
        public FieldType Fieldtype
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        /// <summary>
        /// Liefert oder setzt das Merge Set für dieses Feld
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Merge Set:", 7, typeof(MergeType), Control="ChooseMergeSet")]
        [SerializeToScript(null)]
        public Guid MergeSet
        {
            get { return mergeSet; }
            set { mergeSet = value; }
        }

        /// <summary>
        /// Liefert oder setzt die MergeTypen
        /// </summary>
        [SerializeToScript(null)]
        public MergeType[] Mergetypes
        {
            get { return mergetypes; }
            set { mergetypes = value; }
        }

        /// <summary>
        /// Gets or sets for witch Doctypes the field has to be exported
        /// </summary>
        [SerializeToScript(null)]
        public string[] ExportForDoctypes
        {
            get { return exportForDoctypes; }
            set { exportForDoctypes = value; }
        }

        /// <summary>
        /// Gets or sets witch Doctypes the field has to be priorized
        /// </summary>
        [SerializeToScript(null)]
        public string[] PriorizedDoctypes
        {
            get { return priorizedDoctypes; }
            set { priorizedDoctypes = value; }
        }

        /// <summary>
        /// Gets or sets the Multi Page Search Type
        /// </summary>
        [SerializeToScript(null)]
        public virtual EMultiPageSearchType MultiPageSearch
        {
            get { return multiPageSearch; }
            set { multiPageSearch = value; }
        }

        /// <summary>
        /// Gets or sets a post ocr processor for the field
        /// </summary>
        [SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "", "", "The post correction for the field", 10, typeof(IPreCorrectionProvider))]
        public object PostCorrection
        {
            get
            {
                // The typed provider is returned as object, so the configuration UI can treat it
                // as a generic object property.
                return postCorrection;
            }

            set
            {
                // A value that does not implement IPreCorrectionProvider is stored as null without
                // an error. The post correction is then cleared.
                postCorrection = value as IPreCorrectionProvider;
            }
        }

        /// <summary>
        /// Gets or sets the default value for a field
        /// </summary>
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Der default Wert des Feldes:", 11)]
        [SerializeToScript(null)]
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// Gets or sets the amount default value for a field
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Fill with amount default value", 12)]
        public bool AmountDefault
        {
            get { return amountDefault; }
            set { amountDefault = value; }
        }

        /// <summary>
        /// Gets from another field
        /// </summary>
        [SerializeToScript(null)]
        [ShowConfiguration(typeof(StringConfiguration), "", "", "Get from field:", 0)]
        public string GetFromField
        {
            get { return getFromField; }
            set { getFromField = value; }
        }

        /// <summary>
        /// Clone this Field
        /// </summary>
        /// <returns>A Copy of a Field</returns>
        public object Clone()
        {
            // Only the members assigned below are carried over. Every other member keeps the
            // default of a newly constructed FieldConfiguration.
            FieldConfiguration config = new FieldConfiguration();
            config.currentIndex = currentIndex;
            config.fieldType = fieldType;
            config.itemName = itemName;
            config.defaultValue = defaultValue;
            if (mergetypes != null)
            {
                // Merge types get a new array, so editing the clone's array does not change this
                // field.
                config.mergetypes = new MergeType[mergetypes.Length];
                for (int i = 0; i < mergetypes.Length; i++)
                {
                    config.mergetypes[i] = mergetypes[i];
                }
            }
            if (postCorrection != null)
            {
                // The clone shares the same post-correction instance. State kept inside that
                // provider is visible from both configurations.
                config.postCorrection = postCorrection;
            }
            config.multiField = multiField;
            config.multiPageSearch = multiPageSearch;
            config.mustBeValid = mustBeValid;
            config.required = required;
            config.wordType = wordType;
            config.amountDefault = amountDefault;
            config.exportName = exportName;
            config.mergeSet = mergeSet;
            config.exportForDoctypes = exportForDoctypes == null ? null : (string[])exportForDoctypes.Clone();
            config.priorizedDoctypes = priorizedDoctypes == null ? null : (string[])priorizedDoctypes.Clone();
            config.getFromField = getFromField;
            return config;
        }

        /// <summary>
        /// Equality between other field
        /// </summary>
        /// <param name="other">The Other Field</param>
        /// <returns>Is it the same</returns>
        public bool Equals(FieldConfiguration other)
        {
            // Expects a non-null other. Members are compared in this order, and the method stops
            // at the first difference. Two fields that differ only in CurrentIndex are not equal.
            if (!AmountDefault.Equals(other.AmountDefault)) return false;
            if (!CurrentIndex.Equals(other.CurrentIndex)) return false;
            if (DefaultValue != other.DefaultValue) return false;
            if (!Fieldtype.Equals(other.Fieldtype)) return false;
            if (ItemName != other.ItemName) return false;
            // A null merge type array and an empty one are not equal. For example, null compared
            // with new MergeType[0] returns false.
            if (Mergetypes == null && other.Mergetypes != null) return false;
            if (Mergetypes != null && other.Mergetypes == null) return false;
            if (Mergetypes != null)
            {
                if (Mergetypes.Length != other.Mergetypes.Length) return false;
                // Merge types are compared position by position, so the same types in another
                // order make the fields unequal.
                for (int i = 0; i < Mergetypes.Length; i++) if (!Mergetypes[i].Equals(other.Mergetypes[i])) return false;
            }
            if (!MultiField.Equals(other.MultiField)) return false;
            if (!MultiPageSearch.Equals(other.MultiPageSearch)) return false;
            if (!MustBeValid.Equals(other.MustBeValid)) return false;
            if (!Required.Equals(other.Required)) return false;
            if (!Wordtype.Equals(other.Wordtype)) return false;
            return true;
        }
    }
}
