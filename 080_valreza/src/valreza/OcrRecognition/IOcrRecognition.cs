/*
 * Declares what an OCR engine offers: its engine type, a boolean initialization call, recognition
 * from image and OCR file paths or from a byte array, region recognition on one page, and three
 * events for page start, page completion and document completion, with their delegate types. It
 * also defines combinable language flags.
 */
using valreza.AF.Common.PageOcr;
using valreza.Learning.Domain.Entities.Log;
using System;
using System.Collections.Generic;
using valreza.AF.Common.PageOcr.Quick;
using valreza.Learning.Core.IServices.Events;


namespace valreza.OcrRecognition
{

    public interface IOcrRecognition
    {
        OcrType OcrType { get; }
        bool InitializeEngine();

        /// <summary>
        /// Every parameter after ocrFileName defaults to null, so callers may pass just the two
        /// paths.
        /// </summary>
        void Recognize(string imageFileName, string ocrFileName, OcrRecognitionConfig config = null,
            string textFileName = null, WriteLog writeLog = null, string companyOrganizationvalreZa3 = null);

        byte[] Recognize(byte[] image);

        event PageRecognitionStartedEventHandler PageRecognitionStarted;
        event DocumentRecognitionCompletedEventHandler DocumentRecognitionCompleted;
        event PageRecognitionCompletedEventHandler PageRecognitionCompleted;
        void RecognizeRegions(string image, List<OcrItemQuick> itemsToRecognize, int page,
            List<string> languages, bool recheckAfterError, string fieldType);

    }


    /// <summary>
    /// Each value is a separate bit, so English | French gives 0x05.
    /// </summary>
    [Flags]
    public enum ActiveLanguages
    {
        English = 0x01,
        German = 0x02,
        French = 0x04
    };

    public delegate void PageRecognitionStartedEventHandler(object sender, PageRecognitionStartedEventArgs e);
    public delegate void DocumentRecognitionCompletedEventHandler(object sender, DocumentRecognitionCompletedEventArgs e);
    public delegate void PageRecognitionCompletedEventHandler(object sender, PageRecognitionCompletedEventArgs e);
}
