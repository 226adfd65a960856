/*
 * Serializable learned table layout: a list of per-field structure configurations, orientation
 * flags and the classification types it was trained with. AttachOtherObject merges another
 * training into it so that position i in every field's AttachedRectangles stands for the same
 * training. Existing fields always get one new rectangle, and newly seen fields are padded with
 * empty rectangles for the earlier trainings. If all lists had equal length before a merge, they
 * still do afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace valreza.Recognition.LineItems.Learning
{
    [Serializable]
    public class TableCache
    {
        private Guid linkedHeader;
        private bool horizontal = true;
        private bool createFromNet = false;
        private List<LineItemStructureConfiguration> structure = new List<LineItemStructureConfiguration>();
        private List<string> relatedClassificationTypes;

        public Guid LinkedHeader { get => linkedHeader; set => linkedHeader = value; }
        public bool Horizontal { get => horizontal; set => horizontal = value; }
        public bool CreateFromNet { get => createFromNet; set => createFromNet = value; }
        public List<LineItemStructureConfiguration> Structure { get => structure; set => structure = value; }
        public List<string> RelatedClassificationTypes { get => relatedClassificationTypes; set => relatedClassificationTypes = value; }

        public void AttachOtherObject(List<LineItemStructureConfiguration> configs, string classificationType)
        {

            if (relatedClassificationTypes == null)
            {
                relatedClassificationTypes = new List<string>();
            }
            // Appended even when already present, so the same type can appear more than once.
            relatedClassificationTypes.Add(classificationType);

            int countConfigs = 0;
            List<string> insertedCOnfigs = new List<string>();
            foreach (var config in Structure)
            {
                var otherConfig = configs.FirstOrDefault(c => c.Fieldname == config.Fieldname);
                insertedCOnfigs.Add(config.Fieldname);
                // Ends as the rectangle count of the last existing field before its new entry.
                // With three earlier trainings it is 3, so each new field gets three empty
                // rectangles and then its own one.
                countConfigs = config.AttachedRectangles.Count;
                if (otherConfig != null)
                {
                    // Only the first attached rectangle of the incoming field is taken, while all
                    // of its formats are appended.
                    config.AttachedRectangles.Add(otherConfig.AttachedRectangles.ElementAt(0));
                    if (otherConfig.Formats != null && otherConfig.Formats.Count > 0)
                    {
                        config.Formats.AddRange(otherConfig.Formats);
                    }
                }
                else
                {
                    // A field absent from the new training gets an empty placeholder so its list
                    // stays aligned.
                    config.AttachedRectangles.Add(Rectangle.Empty);
                }
            }


            // notwendig, wenn bei den zukünftigen trainings neue spalten hinzukommen
            var missingValues = configs.Where(c => !insertedCOnfigs.Contains(c.Fieldname));
            foreach (var config in missingValues)
            {
                LineItemStructureConfiguration newconfig = new LineItemStructureConfiguration();
                newconfig.Fieldname = config.Fieldname;
                newconfig.AttachedRectangles = new List<Rectangle>();
                newconfig.Fieldtype = config.Fieldtype;
                newconfig.Formats = new List<string>();
                newconfig.Formats.AddRange(config.Formats);
                structure.Add(newconfig);
                for (int i = 0; i < countConfigs; i++)
                {
                    newconfig.AttachedRectangles.Add(Rectangle.Empty);
                }
                // For new fields, the incoming config's Region is the entry for this training, not
                // its first attached rectangle.
                newconfig.AttachedRectangles.Add(config.Region);
            }
        }
    }
}
