/*
 * Turns the different document holders of the recognition pipeline into calls to
 * ILogService.Insert. Each WriteLog overload takes a barcode, an archive id and a mode from its
 * holder. It maps the mode to a station name through LogServiceStationNames, replaces null
 * optional strings with defaults, and adds EnvironmentTools.UserName before inserting. The adapter
 * classes bind a log service to one document, so CreateWriteLogDelegate can return their WriteLog
 * method as a WriteLog delegate whose calls end in the matching overload here.
 */
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.IServices;
using valreza.Workflow.Core;

namespace valreza.Learning.Core.IServices.Log
{
    /// <summary>
    /// Keeps a log service and one recognition container for as long as the delegate built from it
    /// lives; the container reference is fixed at construction.
    /// </summary>
    public class WriteLogAdapter4RecognitionContainer : IWriteLogAdapter
    {
        private readonly ILogService _logService;
        private readonly RecognitionContainer _documentContainer;
        public WriteLogAdapter4RecognitionContainer(ILogService logService, RecognitionContainer documentContainer)
        {
            _logService = logService;
            _documentContainer = documentContainer;
        }

        public void WriteLog(
            string message,
            string logType = "Info")
        {
            // With no message parameters given, this reaches the RecognitionContainer extension
            // with an empty params array. That array is passed on as null and ends up as a
            // one-element array holding an empty string.
            _logService.WriteLog(_documentContainer,
                message, logType);
        }
    }

    /// <summary>
    /// Same role as the container adapter, bound to a RecognitionDocument instead.
    /// </summary>
    public class WriteLogAdapter4RecognitionDocument : IWriteLogAdapter
    {
        private readonly ILogService _logService;
        private readonly RecognitionDocument _documentContainer;
        public WriteLogAdapter4RecognitionDocument(ILogService logService, RecognitionDocument documentContainer)
        {
            _logService = logService;
            _documentContainer = documentContainer;
        }

        public void WriteLog(
            string message,
            string logType = "Info")
        {
            // Uses the RecognitionDocument overload with its defaults, so the message parameters,
            // document issue and resolve action all arrive empty.
            _logService.WriteLog(_documentContainer, message, logType);
        }
    }


    public static class LogServiceExtension
    {
        /// <summary>
        /// Logs against the container's RecognitionDocument, so entries for a container and for its
        /// document are built the same way.
        /// </summary>
        public static void WriteLog(this ILogService logService,
            RecognitionContainer recognitionContainer,
            string message,
            string logEntryType = "Info",
            params string[] messageParameter
        )
        {
            RecognitionDocument recognitionDocument = recognitionContainer.RecognitionDocument;
            // Callers pass the message parameters one by one; none given counts as none passed.
            logService.WriteLog(recognitionDocument, message, logEntryType, messageParameter != null && messageParameter.Length == 0 ? null : messageParameter);
        }


        /// <summary>
        /// Overload in which the RecognitionDocument and RecognitionContainer paths end: it gathers
        /// the barcode, the station name for the document's mode and the archive id, then passes
        /// everything to Insert with the current user name.
        /// </summary>
        public static void WriteLog(this ILogService logService,
            RecognitionDocument recognitionDocument,
            string message,
            string logEntryType = "Info",
            string[] messageParameter = null,
            string documentIssue = null,
            string documentIssueResolveAction = null
        )
        {
            string barcode = recognitionDocument.GetBarcode();
            string stationName = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);

            // Insert receives an empty string, never null, when the document has no ArchiveId.
            string archiveId = recognitionDocument.ArchiveId == null ? "" : recognitionDocument.ArchiveId;
            // Insert gets at least one message parameter when none is passed: null becomes an
            // array holding one empty string, while an empty array from a caller is passed on as
            // is.
            messageParameter = messageParameter ?? new string[] { "" };

            // A missing document issue or resolve action becomes an empty string rather than null.
            documentIssue = documentIssue ?? "";
            documentIssueResolveAction = documentIssueResolveAction ?? "";

            logService.Insert(archiveId,
                message,
                barcode,
                logEntryType,
                EnvironmentTools.UserName,
                stationName,
                messageParameter,
                documentIssue,
                documentIssueResolveAction);
        }


        /// <summary>
        /// resolveService and resolveAction are the document issue (the service that resolves it, e.g. "ERP") and its
        /// resolve action.
        /// </summary>
        public static void WriteLog(this ILogService logService,
            RecognitionDocument recognitionDocument,
            string message,
            string logEntryType,
            string resolveService,
            string resolveAction)
        {
            // Passes null message parameters so that the two strings land in documentIssue and
            // documentIssueResolveAction; the null then becomes the one-empty-string array.
            logService.WriteLog(recognitionDocument, message, logEntryType, null, resolveService, resolveAction);
        }

        /// <summary>
        /// Same steps for a DocumentContainer: the barcode and mode come straight from it, and the
        /// archive id is the text of Header.DocumentId.
        /// </summary>
        public static void WriteLog(this ILogService logService,
            DocumentContainer documentContainer,
            string message,
            string logEntryType = "Info",
            string[] messageParameter = null,
            string documentIssue = null,
            string documentIssueResolveAction = null
)
        {
            string barcode = documentContainer.Barcode;
            string stationName = LogServiceStationNames.GetStationNameByManagerMode(documentContainer.Mode);

            string archiveId = documentContainer.Header.DocumentId.ToString() == null ? "" : documentContainer.Header.DocumentId.ToString();
            messageParameter = messageParameter ?? new string[] { "" };

            documentIssue = documentIssue ?? "";
            documentIssueResolveAction = documentIssueResolveAction ?? "";

            logService.Insert(archiveId,
                message,
                barcode,
                logEntryType,
                EnvironmentTools.UserName,
                stationName,
                messageParameter,
                documentIssue,
                documentIssueResolveAction);
        }

        /// <summary>
        /// Same steps for a ValidationInputContainer, with the text of its DocumentId as the
        /// archive id.
        /// </summary>
        public static void WriteLog(this ILogService logService,
            ValidationInputContainer validationInputContainer,
            string message,
            string logEntryType = "Info",
            string[] messageParameter = null,
            string documentIssue = null,
            string documentIssueResolveAction = null
        )
        {
            string barcode = validationInputContainer.Barcode;
            string stationName = LogServiceStationNames.GetStationNameByManagerMode(validationInputContainer.Mode);

            string archiveId = validationInputContainer.DocumentId.ToString() == null ? "" : validationInputContainer.DocumentId.ToString();
            messageParameter = messageParameter ?? new string[] { "" };

            documentIssue = documentIssue ?? "";
            documentIssueResolveAction = documentIssueResolveAction ?? "";

            logService.Insert(archiveId,
                message,
                barcode,
                logEntryType,
                EnvironmentTools.UserName,
                stationName,
                messageParameter,
                documentIssue,
                documentIssueResolveAction);
        }

        /// <summary>
        /// Same steps for an IGetFieldText source; its ArchiveId goes to Insert unchanged, without
        /// the empty-string replacement that the RecognitionDocument overload applies.
        /// </summary>
        public static void WriteLog(this ILogService logService,
            IGetFieldText getFieldText,
            string message,
            string logEntryType = "Info",
            string[] messageParameter = null,
            string documentIssue = null,
            string documentIssueResolveAction = null
)
        {
            string barcode = getFieldText.Barcode;
            string stationName = LogServiceStationNames.GetStationNameByManagerMode(getFieldText.Mode);

            string archiveId = getFieldText.ArchiveId;
            messageParameter = messageParameter ?? new string[] { "" };

            documentIssue = documentIssue ?? "";
            documentIssueResolveAction = documentIssueResolveAction ?? "";

            logService.Insert(archiveId,
                message,
                barcode,
                logEntryType,
                EnvironmentTools.UserName,
                stationName,
                messageParameter,
                documentIssue,
                documentIssueResolveAction);
        }

        /// <summary>
        /// Each call builds a new adapter bound to the given document and returns its WriteLog
        /// method as a delegate. The delegate therefore keeps the log service and document
        /// reachable and always logs against that one document.
        /// </summary>
        public static WriteLog CreateWriteLogDelegate(this ILogService logService, RecognitionDocument documentContainer)
        {
            var logAdapter = new WriteLogAdapter4RecognitionDocument(logService, documentContainer);
            return logAdapter.WriteLog;
        }
        /// <summary>
        /// Container variant; when invoked, entries go through the container's RecognitionDocument.
        /// </summary>
        public static WriteLog CreateWriteLogDelegate(this ILogService logService, RecognitionContainer documentContainer)
        {
            var logAdapter = new WriteLogAdapter4RecognitionContainer(logService, documentContainer);
            return logAdapter.WriteLog;
        }

        /// <summary>
        /// DocumentContainer variant, which wraps the log service and the container in an adapter
        /// of their own.
        /// </summary>
        public static WriteLog CreateWriteLogDelegate(this ILogService logService, DocumentContainer documentContainer)
        {
            var logAdapter = new WriteLogAdapter4DocumentContainer(logService, documentContainer);
            return logAdapter.WriteLog;
        }

        /// <summary>
        /// Variant for an IGetFieldText source, bound the same way.
        /// </summary>
        public static WriteLog CreateWriteLogDelegate(this ILogService logService, IGetFieldText getFieldTextAdapter)
        {
            var logAdapter = new WriteLogAdapter4GetFieldText(logService, getFieldTextAdapter);
            return logAdapter.WriteLog;
        }

        /// <summary>
        /// attributesForMessage, logClass and resolveAction are the message parameters, the document issue and its resolve action.
        /// </summary>
        public static void Insert(this ILogService logService, string archiveId, string message, string otherInfo, string logEntryType,
            string username, string stationname, string[] attributesForMessage, string logClass, string resolveAction)
        {
            // Hands on every argument in the same order; the WriteLog overloads fill otherInfo
            // with the barcode and username with EnvironmentTools.UserName.
            logService.Insert(archiveId, message, otherInfo, logEntryType, username, stationname, attributesForMessage, logClass, resolveAction);
        }
    }
}
