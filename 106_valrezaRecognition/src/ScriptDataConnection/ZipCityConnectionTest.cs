/*
 * Offers the same lookups as ZipCityConnection but loads nothing itself: Cities, Soundexes and
 * Container are filled from outside through their setters. Validate and ValueExist binary-search
 * the two arrays, so callers must assign them sorted by the default string comparer, with cities
 * upper-cased for Validate to match. FindCities and GetLcid ask every container in the dictionary
 * in turn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ServiceValidation = valreza.Learning.Core.IServices;

using valreza.AF.Common.Attributes;
using valreza.Core.DataConnection;
using valreza.Learning.Keyword;
using valreza.Learning.Domain;

using valreza.Recognition.Conditions;
using valreza.Recognition.Static;

using valreza.AF.Common.Tools;
using valreza.Recognition.Recognition.ScriptDataConnection;

namespace valreza.Recognition.ScriptDataConnection
{
    [Serializable]
    public class ZipCityConnectionTest : ScriptDataConnectionBase
    {
        #region members

        /// <summary>
        /// Null until assigned, and must be sorted for the binary searches below to work.
        /// </summary>
        private string[] cities;
        private string[] soundexes;
        private Dictionary<int, ZipCityContainer> container = new Dictionary<int, ZipCityContainer>();

        #endregion

        #region methods

        public override string ToString()
        {
            return "Zip/City Connection test";
        }

        public string[] Cities
        {
            get { return this.cities; }
            set { this.cities = value; }
        }

        public string[] Soundexes
        {
            get { return this.soundexes; }
            set { this.soundexes = value; }
        }

        public override IDataOutput Validate(IDataInput DataInput)
        {
            // Rejects null input and any IDataInput that is not the concrete DataInput type.
            if (DataInput as DataInput == null) throw new ArgumentNullException("DataInput");
            if (DataInput.ColumnDefinition == null) throw new ArgumentException(valreza_Recognition.DataFileValidationInputColumnException);

            foreach (DataValidationColumnDefinition def in DataInput.ColumnDefinition)
            {
                // Upper-cases the caller's query texts in place before searching.
                def.QueryText = def.QueryText.ToUpper();
            }

            // Only a single column definition named Soundex or City can succeed; everything else
            // yields an unsuccessful output.
            if (DataInput.ColumnDefinition.Length == 1)
            {
                if (DataInput.ColumnDefinition[0].ColumnName == "Soundex")
                {
                    // Throws if the array was never assigned, because Array.BinarySearch does not
                    // accept null.
                    if (Array.BinarySearch(this.soundexes, DataInput.ColumnDefinition[0].QueryText) > -1)
                    {
                        return new DataOutput(true);
                    }
                }
                else if (DataInput.ColumnDefinition[0].ColumnName == "City")
                {
                    if (Array.BinarySearch(this.cities, DataInput.ColumnDefinition[0].QueryText) > -1)
                    {
                        return new DataOutput(true);
                    }
                }
            }
            return new DataOutput(false);
        }

        public override bool ValueExist(string Value, string Column, string table)
        {
            // The value is searched exactly as given, with no upper-casing.
            if (Column == "Soundex")
            {
                if (Array.BinarySearch(this.soundexes, Value) > -1)
                {
                    return true;
                }
            }
            else if (Column == "City")
            {
                if (Array.BinarySearch(this.cities, Value) > -1)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Internal, so code in the same assembly can swap the whole dictionary; assigning null
        /// would make FindCities and GetLcid throw.
        /// </summary>
        internal Dictionary<int, ZipCityContainer> Container
        {
            get { return this.container; }
            set { this.container = value; }
        }

        public List<string> FindCities(string zipCode)
        {
            List<string> output = new List<string>();
            foreach (ZipCityContainer val in this.Container.Values)
            {
                // Results from all containers are concatenated in dictionary order, with
                // duplicates kept.
                List<string> findCities = val.FindCities(zipCode);
                if (findCities != null)
                {
                    output.AddRange(findCities);
                }
            }

            return output;
        }

        public int GetLcid(string zipCode, string city)
        {
            int lcid = 0;
            foreach (ZipCityContainer val in this.Container.Values)
            {
                if (val != null)
                {
                    // Returns the first non-zero LCID and skips null containers; 0 means no
                    // container matched.
                    lcid = val.GetLcid(zipCode, city);
                    if (lcid != 0)
                    {
                        return lcid;
                    }
                }
            }

            return lcid;
        }

        #endregion
    }
}
