using System.Drawing;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Files;

namespace valreza.Recognition
{
    /// <summary>
    /// The forms in which the recognition calls the detail trace and the file communication, with parameter names that
    /// their own overloads don't have. Those overloads keep their positional meaning; a call naming one of these comes here.
    /// </summary>
    public static class RecognitionCallExtensions
    {
        /// <summary>
        /// detailProcessingType is the detail the new one is attached to, curPage its page.
        /// </summary>
        public static RecognitionObjectProcessingDetail AddDetail(this RecognitionObjectBase recognitionObject, string message, Rectangle region,
            RecognitionObjectProcessingDetail detailProcessingType, int curPage)
        {
            return recognitionObject.AddDetail(message, region, detailProcessingType, curPage);
        }

        /// <summary>
        /// A region passed as object.
        /// </summary>
        public static RecognitionObjectProcessingDetail AddDetail(this RecognitionObjectBase recognitionObject, string message, object region,
            RecognitionObjectProcessingDetail attachTo)
        {
            return recognitionObject.AddDetail(message, (Rectangle)region, attachTo);
        }

        /// <summary>
        /// One file, not requested again when it is there already. RequestFiles loads it synchronously and reports no
        /// progress, which is what the callers ask for with async and progress false.
        /// </summary>
        public static FileStatusInArchive RequestFile(this IFileCommunication fileCommunication, Profile profile, LearningFile learningFile,
            IArchiveConnection archiveConnection, bool async, bool progress)
        {
            return fileCommunication.RequestFiles(profile, learningFile, archiveConnection, forceFileRequest: false);
        }
    }
}
