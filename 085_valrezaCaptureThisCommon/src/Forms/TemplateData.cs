/*
 * Pairs a template image with its recognition content and offers a deep Clone and an equality
 * check over both parts. Both fields start as empty instances, so neither is null unless a setter
 * assigns null.
 */
using System;
using valreza.CaptureThis.Common.Forms;

namespace valreza.CaptureThis.Common.Forms
{
    [Serializable()]
    public class TemplateData : ICloneable
    {
        private TemplateImage templateImage = new TemplateImage();
        private RecognitionFormContent recognitionContent = new RecognitionFormContent();

        public TemplateImage TemplateImage
        {
            get { return templateImage; }
            set { templateImage = value; }
        }

        public RecognitionFormContent RecognitionContent
        {
            get { return recognitionContent; }
            set { recognitionContent = value; }
        }

        public object Clone()
        {
            TemplateData td = new TemplateData();
            td.recognitionContent = (RecognitionFormContent)this.recognitionContent.Clone();
            td.templateImage = (TemplateImage)this.templateImage.Clone();

            return td;
        }

        /// <summary>
        /// A null other returns false. The image is compared before the recognition content, so
        /// large image byte arrays are checked first. Requires both sides' templateImage and
        /// recognitionContent to be non-null.
        /// </summary>
        public bool CompareTo(TemplateData other)
        {
            if (other == null)
                return false;

            if (!other.templateImage.CompareTo(this.templateImage))
            {
                return false;
            }

            else if (!other.recognitionContent.CompareTo(this.recognitionContent))
            {
                return false;
            }

            else
                return true;
        }   
    }
}
