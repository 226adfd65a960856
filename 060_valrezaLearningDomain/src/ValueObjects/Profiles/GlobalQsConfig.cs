/*
 * Groups the header configuration with a map of named line-item configurations and an on/off flag
 * for line items. Clone produces a deep copy by delegating to each part's own Clone, and CompareTo
 * checks value equality part by part. The null state of each part is preserved by Clone and
 * treated as a difference by CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.Profiles
{
    [Serializable]
    public class GlobalQsConfig : ICloneable
    {
        private bool lineItemsActive;
        private Dictionary<string, LineItemConfig> lineItemConfigs = new Dictionary<string, LineItemConfig>();
        private HeaderConfig headerConfig = new HeaderConfig();

        public bool LineItemsActive
        {
            get { return lineItemsActive; }
            set { lineItemsActive = value; }
        }



        public Dictionary<string, LineItemConfig> LineItemConfigs
        {
            get { return lineItemConfigs; }
            set { lineItemConfigs = value; }
        }

        public HeaderConfig HeaderConfig
        {
            get { return headerConfig; }
            set { headerConfig = value; }
        }

        /// <summary>
        /// Builds a new instance instead of using MemberwiseClone. Each LineItemConfig is cloned
        /// individually, so editing the copy's map or its entries leaves this instance untouched,
        /// and null parts stay null.
        /// </summary>
        public object Clone()
        {
            var config = new GlobalQsConfig();
            if (headerConfig != null)
                config.headerConfig = (HeaderConfig)headerConfig.Clone();
            else config.headerConfig = null;

            if (lineItemConfigs == null)
                config.lineItemConfigs = null;
            else
            {
                config.lineItemConfigs = new Dictionary<string, LineItemConfig>();
                foreach (var v in lineItemConfigs)
                {
                    config.lineItemConfigs.Add(v.Key, (LineItemConfig)v.Value.Clone());
                }
            }
            config.lineItemsActive = lineItemsActive;
            return config;
        }

        /// <summary>
        /// Give a value indicating whether the instance and a given <see cref="GlobalQsConfig"/> have the same values.
        /// </summary>
        /// <param name="config">Compared instance to this instance.</param>
        /// <returns>False if at least one property of the instance and the compared instance having different values; Otherwise, true.</returns>
        public bool CompareTo(GlobalQsConfig config)
        {
            if (config == null) return false;
            // The XOR is true when exactly one side is null, so a null and a non-null header count
            // as different, while two nulls fall through as equal.
            if (headerConfig == null ^ config.headerConfig == null) return false;
            if (headerConfig != null && !this.headerConfig.CompareTo(config.headerConfig)) return false;
            if (lineItemConfigs == null ^ config.lineItemConfigs == null) return false;

            if (lineItemConfigs != null)
            {
                // Both key sets are equal only when their intersection is as large as each set.
                // For example, {A,B} against {A,C} intersects to one key and returns false.
                var t = this.lineItemConfigs.Keys.Intersect(config.lineItemConfigs.Keys).ToList();
                if (!(config.lineItemConfigs.Count == t.Count)) return false;
                if (!(this.lineItemConfigs.Count == t.Count)) return false;
                
                foreach (var s in t)
                {
                    // The key sets are already known to match here, so indexing either map by a
                    // shared key cannot miss.
                    if (!config.lineItemConfigs[s].CompareTo(this.lineItemConfigs[s])) return false;
                }
            }
            if (!this.lineItemsActive.Equals(config.lineItemsActive)) return false;
            return true;
        }
    }
}
