using valreza.AF.Common;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.FileManagement {
    /// <summary>
    /// Holds a lerning event
    /// </summary>
    public class LearningFilePageTrainData {
        private int fieldId;
        private OcrItem valueItem;
        private OcrItem keywordItem;
        /// <summary>
        /// Backs OcrError with the opposite meaning, so read and write it only through that
        /// property.
        /// </summary>
        private bool trainingPossible;
        
        
        /// <summary>
        /// True, if the user has made errors during learning
        /// </summary>
        private bool completionWrong;

        /// <summary>
        /// The value was not OCRed on image
        /// </summary>
        private bool notOnImage;

        private int page;
        private RecognitionResult result;

        public RecognitionResult Result {
            get { return result; }
            set { result = value; }
        }

        public int Page {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// The field to train
        /// </summary>
        public int FieldId {
            get { return fieldId; }
            set { fieldId = value; }
        }

        /// <summary>
        /// The value to find
        /// </summary>
        public OcrItem ValueItem {
            get { return valueItem; }
            set { valueItem = value; }
        }

        /// <summary>
        /// The keyword which should find the value
        /// </summary>
        public OcrItem KeywordItem {
            get { return keywordItem; }
            set { keywordItem = value; }
        }

        /// <summary>
        /// True, if the training is not possible because of the ocr quality
        /// </summary>
        public bool OcrError {
            // Stored inverted in trainingPossible, which defaults to false, so a new instance
            // reports OcrError as true until it is set to false.
            get { return !trainingPossible; }
            set { trainingPossible = !value; }
        }

        public bool CompletionWrong {
            get { return completionWrong; }
            set { completionWrong = value; }
        }

        public bool NotOnImage {
            get { return notOnImage; }
            set { notOnImage = value; }
        }

        /// <summary>
        /// Sets nothing, so FieldId and Page start at 0, and ValueItem, KeywordItem and Result
        /// start at null.
        /// </summary>
        public LearningFilePageTrainData() {
        }
    }
}
