/*
 * Describes one header column for line item recognition: its field name, keyword and bad keyword
 * tables, positional rules such as field on line, max right or left and cannot-be-right, and
 * related field lists and regions. Most settings are plain properties exposed through
 * configuration and script serialization attributes. AddRegion collects regions into
 * AttachedRegions while keeping Region at the latest one. Clone produces a copy whose arrays and
 * lists are new containers, so the copy can be changed without touching the source.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Afca = valreza.AF.Common.Attributes;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;
using valreza.Recognition.Attributes;
using valreza.Recognition.ConfigurationForms;
using valreza.ValbeNor.Recognition.RuleProvider;

namespace valreza.Recognition.LineItems
{
    [Serializable]
    public class LineItemHeaderConfiguration : ICloneable
    {
        private string fieldName;

        private string tableName;

        private string badTableName;

        private List<string> fieldValues;

        /// <summary>
        /// This class does not keep it in step with fieldValues, and Clone leaves it null in the
        /// copy.
        /// </summary>
        private string[] fieldValuesArr;

        /// <summary>
        /// Holds the most recently added region when filled through AddRegion. The setter can also
        /// assign it directly without touching attachedRegions.
        /// </summary>
        private Rectangle region;

        /// <summary>
        /// Created lazily by AddRegion, so it stays null until the first region is added, unless a
        /// list is assigned through the property.
        /// </summary>
        private List<Rectangle> attachedRegions;

        /// <summary>
        /// Only stored and exposed here. Clone does not carry it over, so a clone starts with it
        /// null.
        /// </summary>
        private List<Rectangle> computedRegions;

        private string fieldOnLine;

        private bool isPositionField;

        private bool takeMaxRight;

        private bool takeMaxLeft;

        private bool cannotBeRight;

        private string mixField;

        private string[] rightFromfields;

        private string[] belowfields;

        private bool mandatory;


        /// <summary>
        /// Returns the field name, or a prompt text when it is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                return fieldName;
            }
            else
                return "Please configure field name";
        }

        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Please select the field name:", 0)]
        [Afca.SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                fieldName = value;
            }
        }

        [ShowConfiguration(null, "", "", "Specify the keyword table", 0, Control = "Keyword")]
        [Afca.SerializeToScript]
        public string TableName
        {
            get
            {
                return tableName;
            }
            set
            {
                tableName = value;
            }
        }

        [ShowConfiguration(null, "", "", "Specify the bad keyword table", 1, Control = "Keyword")]
        [Afca.SerializeToScript]
        public string BadTableName
        {
            get
            {
                return badTableName;
            }
            set
            {
                badTableName = value;
            }
        }

        /// <summary>
        /// Clone copies the entries into a new list, so adding to a clone's FieldValues leaves the
        /// source unchanged.
        /// </summary>
        public List<string> FieldValues
        {
            get
            {
                return fieldValues;
            }
            set
            {
                fieldValues = value;
            }
        }

        public string[] FieldValuesArr
        {
            get
            {
                return fieldValuesArr;
            }
            set
            {
                fieldValuesArr = value;
            }
        }

        public Rectangle Region
        {
            get
            {
                return region;
            }
            set
            {
                region = value;
            }
        }

        public List<Rectangle> AttachedRegions
        {
            get
            {
                return attachedRegions;
            }
            set
            {
                attachedRegions = value;
            }
        }

        public List<Rectangle> ComputedRegions
        {
            get
            {
                return computedRegions;
            }
            set
            {
                computedRegions = value;
            }
        }

        /// <summary>
        /// Appends the region and makes it the current Region. After adding A and then B, Region is
        /// B and AttachedRegions holds A and B in that order. A duplicate region is appended again.
        /// </summary>
        public void AddRegion(Rectangle region)
        {
            // The first call creates the list. A list already assigned through AttachedRegions is
            // appended to in place.
            if (attachedRegions == null)
            {
                attachedRegions = new List<Rectangle>();
            }

            attachedRegions.Add(region);
            this.region = region;
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "Select a field on line (left/right):", 1)]
        [Configurable(ConfigurationType.Fieldname)]
        public string FieldOnLine
        {
            get
            {
                return fieldOnLine;
            }
            set
            {
                fieldOnLine = value;
            }
        }

        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Is this the line item position field (always left):", 2)]
        [Afca.SerializeToScript]
        public bool IsPositionField
        {
            get
            {
                return isPositionField;
            }
            set
            {
                isPositionField = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "If more than one possible result for this field on line take item with max right?", 3)]
        public bool TakeMaxRight
        {
            get
            {
                return takeMaxRight;
            }
            set
            {
                takeMaxRight = value;
            }
        }

        /// <summary>
        /// TakeMaxLeft and TakeMaxRight can both be true at once; this class does not make them
        /// exclusive.
        /// </summary>
        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "If more than one possible result for this field on line take item with max left?", 4)]
        public bool TakeMaxLeft
        {
            get
            {
                return takeMaxLeft;
            }
            set
            {
                takeMaxLeft = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "True if the field should be removed if its the most rightest", 5)]
        public bool CannotBeRight
        {
            get
            {
                return cannotBeRight;
            }
            set
            {
                cannotBeRight = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(FieldnameConfiguration), "", "", "The value can be mixed with value of this field:", 6)]
        [Configurable(ConfigurationType.Fieldname)]
        public string MixField
        {
            get
            {
                return mixField;
            }
            set
            {
                mixField = value;
            }
        }


        [Afca.SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] RightFromfields
        {
            get
            {
                return rightFromfields;
            }
            set
            {
                rightFromfields = value;
            }
        }

        [Afca.SerializeToScript]
        [Configurable(ConfigurationType.Fieldname)]
        public string[] Belowfields
        {
            get
            {
                return belowfields;
            }
            set
            {
                belowfields = value;
            }
        }

        [Afca.SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Is the field Mandatory?", 0)]
        public bool Mandatory
        {
            get
            {
                return mandatory;
            }
            set
            {
                mandatory = value;
            }
        }


        /// <summary>
        /// Builds the copy field by field. Strings and booleans are assigned, and Rectangle values
        /// are copied as structs. Each non-null array or list is rebuilt element by element, so the
        /// clone owns its containers. Null collections stay null, and fieldValuesArr and
        /// computedRegions are not copied.
        /// </summary>
        public object Clone()
        {
            LineItemHeaderConfiguration clone = new LineItemHeaderConfiguration();

            clone.badTableName = this.badTableName;

            if (this.belowfields != null)
            {
                // Count() on an array returns its length, so the new array has the same size, and
                // insct fills it index by index from 0.
                clone.belowfields = new string[this.belowfields.Count()];

                int insct = 0;
                foreach (string belowField in this.belowfields)
                {
                    clone.belowfields[insct] = belowField;
                    insct++;
                }
            }

            if (this.attachedRegions != null)
            {
                clone.attachedRegions = new List<Rectangle>();
                foreach (Rectangle region in this.attachedRegions)
                {
                    clone.attachedRegions.Add(region);
                }
            }

            clone.cannotBeRight = this.cannotBeRight;
            clone.fieldName = this.fieldName;
            clone.fieldOnLine = this.fieldOnLine;

            if (this.fieldValues != null)
            {
                clone.fieldValues = new List<string>();
                foreach (string fieldVal in this.fieldValues)
                {
                    clone.fieldValues.Add(fieldVal);
                }
            }

            clone.isPositionField = this.isPositionField;
            clone.mandatory = this.mandatory;
            clone.mixField = this.mixField;

            // Rectangle is a struct, so this assignment copies the value. It is not re-derived
            // from the cloned attachedRegions.
            clone.region = this.region;

            if (this.rightFromfields != null)
            {
                clone.rightFromfields = new string[this.rightFromfields.Count()];
                int insc = 0;
                foreach (string rightFromfield in this.rightFromfields)
                {
                    clone.rightFromfields[insc] = rightFromfield;
                    insc++;
                }
            }

            clone.tableName = this.tableName;
            clone.takeMaxLeft = this.takeMaxLeft;
            clone.takeMaxRight = this.takeMaxRight;

            // Returned as object to satisfy ICloneable, so callers cast it back to
            // LineItemHeaderConfiguration.
            return clone;
        }

    }
}
