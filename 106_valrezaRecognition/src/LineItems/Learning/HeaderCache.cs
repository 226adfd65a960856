/*
 * Serializable store of learned header configurations, looked up by field name and tagged with a
 * Guid. The Guid is random by default and may be overwritten. AttachOtherObject merges another
 * cache into this one field by field, adding the other side's values and regions.
 */
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.Recognition.LineItems.LearningInterfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace valreza.Recognition.LineItems.Learning
{
    [Serializable]
    public class HeaderCache
    {
        private Guid identifier = Guid.NewGuid();
        private List<LineItemHeaderConfiguration> headers = new List<LineItemHeaderConfiguration>();

        public Guid Identifier { get => identifier; set => identifier = value; }
        public List<LineItemHeaderConfiguration> Headers { get => headers; set => headers = value; }

        public void AttachOtherObject(HeaderCache headerCache)
        {
            foreach (var item in this.headers)
            {
                // Only fields already present here are merged. Headers found only in the other
                // cache are dropped, and if several share a name, only the first match is used.
                var configuration = headerCache.Headers.FirstOrDefault(c => c.FieldName == item.FieldName);
                if (configuration != null)
                {
                    // Entries whose region is Rectangle.Empty contribute neither values nor a
                    // region.
                    if (configuration.Region != Rectangle.Empty)
                    {
                        if (item.FieldValues == null)
                            item.FieldValues = new List<string>();
                        item.FieldValues.AddRange(configuration.FieldValues);
                        item.AddRegion(configuration.Region);
                    }
                }
            }
        }
    }
}
