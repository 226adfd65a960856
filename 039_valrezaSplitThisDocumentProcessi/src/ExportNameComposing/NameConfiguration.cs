using System.Collections.Generic;
using valreza.SplitThis.DocumentProcessing.Profiles;

namespace valreza.SplitThis.DocumentProcessing.ExportNameComposing
{
    public class NameConfiguration
    {
        private string fileNameSeparator;
        public List<NamePart> NameParts
        {
            get { return nameParts; }
            set { nameParts = value; }
        }

        public string FileNameSeparator
        {
            get { return fileNameSeparator; }
            set { fileNameSeparator = value; }
        }

        /// <summary>
        /// einfacher String zur darstellung in Textbox wäre result von [*]etwas[*]3[*]sonstwas[*]
        /// </summary>
        public string Parts
        {
            get
            {
                string parts = "";
                foreach (var namePart in nameParts)
                {
                    if (!string.IsNullOrEmpty(parts))
                    {
                        parts += fileNameSeparator;
                    }

                    var partTypeName = namePart.ToString();
                    
                    if (namePart.Type == PartType.Freitext)
                    {
                        parts += namePart.Value;
                    }
                    else if (namePart.Type.NeedsConfig())
                    {
                        parts += "["+ partTypeName + ":" + namePart.Value + "]";     
                    }
                    else
                    {
                        parts += "[" + partTypeName + "]";
                    }
                }

                return parts;
            }
        }

        private List<NamePart> nameParts = new List<NamePart>();
    }
}
