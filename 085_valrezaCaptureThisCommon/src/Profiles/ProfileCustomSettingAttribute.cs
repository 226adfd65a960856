/*
 * Attribute placed once on a field to give a profile custom setting its category path, description
 * and per-client flag.
 */
using System;

namespace valreza.CaptureThis.Common.Profiles
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ProfileCustomSettingAttribute : Attribute
    {
        public string MainCategory { get; set; }
        public string SubCategory { get; set; }
        public bool SupportsConfigurationPerClient { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Uses the sub category as main category too, so ("Export", "text") gives MainCategory and
        /// SubCategory both "Export"; the per-client flag defaults to false.
        /// </summary>
        public ProfileCustomSettingAttribute(string subCategory, string description, bool supportsConfigurationPerClient = false)
            : this(subCategory, subCategory, description, supportsConfigurationPerClient)
        {
        }
        public ProfileCustomSettingAttribute(string mainCategory, string subCategory, string description, bool supportsConfigurationPerClient = false)
        {
            this.MainCategory = mainCategory;
            this.SubCategory = subCategory;
            this.Description = description;
            this.SupportsConfigurationPerClient = supportsConfigurationPerClient;
        }
    }
}
