using System;

namespace valreza.CaptureThis.Common.Files
{
    /// <summary>
    /// This class computes the state of a file field.
    /// </summary>
    [Serializable]
    public class FileFieldState
    {
        /// <summary>
        /// Every setter below sets modified to true, even when the new value equals the old one, so
        /// Modified reports that a setter was called, not that the value changed.
        /// </summary>
        private bool ocrError;
        private bool notOnDocument;
        private bool completionWrong;
        private int fieldId;
        private bool modified;
        private bool cannotTrain;
        private bool recognitionError;

        /// <summary>
        /// Property, that represents the recognition-error or special-tasking-
        /// error flag.
        /// </summary>
        public bool RecognitionError
        {
            get
            {
                return recognitionError;
            }
            set
            {
                recognitionError = value;
                // The flag is raised after the field is written; callers that clear Modified after
                // saving must do so only after all setters have run.
                modified = true;
            }
        }

        /// <summary>
        /// Property, that represents the training-error flag.
        /// </summary>
        public bool CannotTrain
        {
            get
            {
                return cannotTrain;
            }
            set
            {
                cannotTrain = value;
                modified = true;
            }
        }

        /// <summary>
        /// Property that represents the ocr error flag.
        /// </summary>
        public bool OcrError
        {
            get
            {
                return ocrError;
            }
            set
            {
                ocrError = value;
                modified = true;
            }
        }

        /// <summary>
        /// Property that represents the "not on document flag".
        /// </summary>
        public bool NotOnDocument
        {
            get
            {
                return notOnDocument;
            }
            set
            {
                notOnDocument = value;
                modified = true;
            }
        }

        /// <summary>
        /// Property that represents the "completion Wrong flag".
        /// </summary>
        public bool CompletionWrong
        {
            get
            {
                return completionWrong;
            }
            set
            {
                completionWrong = value;
                modified = true;
            }
        }

        /// <summary>
        /// Property that represents the modified flag.
        /// </summary>
        public bool Modified
        {
            get
            {
                return modified;
            }
            set
            {
                // This is the only way to reset the flag to false, since neither constructor nor
                // any other setter clears it.
                modified = value;
            }
        }

        /// <summary>
        /// Holds the ofs-field-primary key.
        /// </summary>
        public int FieldId
        {
            get
            {
                return fieldId;
            }
            set
            {
                // Changing the id does not raise modified, unlike the flag setters.
                fieldId = value;
            }
        }

        /// <summary>
        /// Tries to create the file field state by providing all flags.
        /// </summary>
        /// <param name="ocrError">the ocr error flag.</param>
        /// <param name="notOnDocument">the not on document flag.</param>
        /// <param name="completionWrong">the completion wrong flag.</param>
        /// <param name="cannotTrain">Training indicator</param>
        /// <param name="fieldId">The files-field-state-primary key.</param> 
        public FileFieldState(bool ocrError, bool notOnDocument, bool completionWrong,bool cannotTrain, int fieldId)
        {
            this.ocrError = ocrError;
            this.notOnDocument = notOnDocument;
            this.completionWrong = completionWrong;
            this.cannotTrain = cannotTrain;
            this.fieldId = fieldId;
            // A new state counts as modified from the start, so a freshly built object is treated
            // as unsaved.
            this.modified = true;
        }

        /// <summary>
        /// Initializes a file field state with default values.
        /// </summary>
        public FileFieldState()
        {
            this.ocrError = false;
            this.notOnDocument = false;
            this.completionWrong = false;
            this.cannotTrain = false;
            // -1 marks a state that is not yet tied to a field row; recognitionError is left at
            // its default false here and in the other constructor.
            this.fieldId = -1;
            this.modified = true;
        }
    }
}
