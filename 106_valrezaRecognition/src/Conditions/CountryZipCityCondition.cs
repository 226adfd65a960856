/*
 * Decides a zip-right-or-left-of-city layout by checking the document's LCID against the lists
 * held by Lcids. ZipCodeRight picks which list is consulted, so the result depends on
 * Lcids.Initialize having filled those lists beforehand.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.Recognition.ConfigurationForms;
using System;

namespace valreza.Recognition.Conditions
{
    /// <summary>
    /// Check whether the zip code is right or left from the city
    /// </summary>
    [Serializable]
    public class CountryZipCityCondition : ConditionBase
    {
        private bool zipCodeRight;

        public override string ToString()
        {
            return "Check whether the zip code is right or left from the city";
        }

        /// <summary>
        /// Should the zip code be right of the city?
        /// </summary>
        [SerializeToScript]
        [ShowConfiguration(typeof(BooleanConfiguration), "", "", "Zip code right (Yes), Zip Code left (No)", 0)]
        public bool ZipCodeRight
        {
            get
            {
                return zipCodeRight;
            }

            set
            {
                zipCodeRight = value;
            }
        }

        public override bool CheckCondition()
        {
            // An LCID in neither list fails under both settings. Any LCID also fails while the
            // chosen list is still null.
            if (zipCodeRight)
            {
                if (Lcids.IsRightZip(LCID))
                {
                    return true;
                }
            }
            else
            {
                if (Lcids.IsLeftZip(LCID))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
