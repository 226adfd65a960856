/*
 * Abstract base for the field validators below. PreSetRecognitionObjects runs the base setup and
 * then calls the overridable Initialize hook. Validate returns null, meaning no match, unless a
 * subclass overrides it. The PreCorrection property stores an optional pre-correction provider,
 * which subclasses read through the internal field. Clone passes the whole instance to
 * CloneObject.
 */
using System;

using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;

using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;

using valreza.Recognition.ConfigurationForms;

namespace valreza.Recognition
{
    [Serializable]
    public abstract class FieldValidationBase : RecognitionObjectBase, IFieldValidator, ICloneable
    {
        internal IPreCorrectionProvider preCorrection;

        public virtual void Initialize()
        {
        }

        public override bool PreSetRecognitionObjects(IRecognitionObject parent)
        {
            bool flag = base.PreSetRecognitionObjects(parent);
            // Initialize runs after the base setup, so an override can use whatever that setup
            // assigned. The base result is passed back unchanged.
            Initialize();
            return flag;
        }

        public virtual RecognitionResult Validate(OcrItem Item, string Fieldname = null, bool RemoveStartingChar = false)
        {
            return null;
        }

        [SerializeToScript(null, true)]
        [ShowConfiguration(typeof(ObjectConfiguration), "", "Precorrections", "", 0, typeof(IPreCorrectionProvider))]
        public object PreCorrection
        {
            get
            {
                return preCorrection;
            }
            set
            {
                // The "as" cast stores null for any value that is not an IPreCorrectionProvider,
                // so subclasses skip their pre-correction step instead of failing.
                preCorrection = value as IPreCorrectionProvider;
            }
        }

        public override string ToString()
        {
            return "Validation";
        }

        public object Clone()
        {
            CloneObject cloneObject = new CloneObject();
            return cloneObject.Clone(this);
        }
    }
}
