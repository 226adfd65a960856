/*
 * Holds the configuration for one document-type check: a page region, the assigned doctype, an
 * identifier, a name and two lists of attached doctypes. Subclasses override Process to decide
 * from an OCR page result whether their doctype appears on that page. SetValidState then marks the
 * assigned doctype valid. The properties marked SerializeToScript are SetToValid, Identifier and
 * Name.
 */
using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Classification;
using valreza.DocumentClassifier.Data;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.DocumentClassifier.Configuration
{
    [Serializable]
    public abstract class DoctypeSettingBase
    {
        private Rectangle region;
        private bool setToValid = false;
        private IClassificationDocType doctype = null;
        /// <summary>
        /// Each new instance gets its own fresh Guid, so two settings differ unless the setter
        /// assigns the same value.
        /// </summary>
        private Guid identifier = Guid.NewGuid();
        private bool initialized;


        /// <summary>
        /// Both lists stay null until a caller assigns them, because no constructor creates them,
        /// so readers must check for null.
        /// </summary>
        private List<DoctypeWrapper> attachedToDoctypes;
        private List<DoctypeWrapper> attachedToBadDoctypes;
        private string name;

        /// <summary>
        /// Diese Methode prüft ob der Doctype auf dieser Seite vorkommt
        /// </summary>
        /// <param name="singlePage">bereits auf der Seite ausgeführte Operationen </param>
        /// <returns>true wenn der Doctype vorkommt</returns>
        public virtual bool Process(SinglePageResultReader singlePage)
        {
            // The base version always returns false, so a subclass that does not override Process
            // never reports a match.
            return false;
        }

        /// <summary>
        /// Clone is abstract, so each subclass decides how its own fields are copied.
        /// </summary>
        public abstract object Clone();

        #region properties

        public Rectangle Region
        {
            get { return region; }
            set { region = value; }
        }

        /// <summary>
        /// Setzt den Status des Doctypes auf Valid
        /// </summary>
        public void SetValidState()
        {
            // Without an assigned doctype the call does nothing and throws no error.
            if (doctype != null)
                doctype.Valid = true;
        }


        /// <summary>
        /// SetValidState does not read this flag; it is only stored here.
        /// </summary>
        [SerializeToScript()]
        public bool SetToValid
        {
            get { return setToValid; }
            set { setToValid = value; }
        }

        public IClassificationDocType Doctype
        {
            get { return doctype; }
            set { doctype = value; }
        }

        [SerializeToScript()]
        public Guid Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }

        public List<DoctypeWrapper> AttachedToDoctypes
        {
            get { return attachedToDoctypes; }
            set { attachedToDoctypes = value; }
        }

        public List<DoctypeWrapper> AttachedToBadDoctypes
        {
            get { return attachedToBadDoctypes; }
            set { attachedToBadDoctypes = value; }
        }

        [SerializeToScript()]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        #endregion

    }
}
