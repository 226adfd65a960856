/*
 * Holds an ordered list of name parts and the separator between them, and renders them through
 * Parts as a readable pattern string.
 */
using System;
using System.Collections.Generic;

namespace valreza.BarcodeRecognition.Profiles
{
	public class NameConfiguration
	{
        private List<NamePart> nameParts = new List<NamePart>();
        public List<NamePart> NameParts
        {
            get { return nameParts; }
            set { nameParts = value; }
        }

        private string fileNameSeparator;
        public string FileNameSeparator
        {
            get { return fileNameSeparator; }
            set { fileNameSeparator = value; }
        }

        /// <summary>
        /// Builds the pattern: free text goes in as is, parts that need config become [type:value],
        /// and all others become [type], where type is the part's ToString. The separator is added
        /// only after something has been written, so a leading free-text part with an empty value
        /// adds no separator. A null separator adds nothing.
        /// </summary>
        public string Parts
        {
            get
            {
                string partsName = "";
                foreach (var namePart in nameParts)
                {
                    if (!String.IsNullOrEmpty(partsName))
                    {
                        partsName += fileNameSeparator;
                    }
                    string typeName = namePart.ToString();

                    if (namePart.Type == PartType.Freitext)
                    {
                        partsName += namePart.Value;
                    }
                    else if (namePart.Type.NeedsConfig() )
                    {
                        partsName = partsName + "[" + typeName + ":" + namePart.Value + "]";
                    }
                    else
                    {
                        partsName = partsName + "[" + typeName + "]";
                    }
                }
                return partsName;
            }

        }


	}
}
