/*
 * Decides whether a recognition document is incoming or outgoing and stores the answer in two
 * places: the final result of the field with internal name "DocumentInputType" and the document's
 * DocumentInputType property. SetDocumentInputTypeByCustomSetting writes the type configured on
 * the profile and marks it safe. RecognizeDocumentInputType keeps an Incoming or Outgoing value
 * that the user has confirmed. Otherwise it derives a type from the keys of the sender, receiver
 * and company final results and logs the outcome. It then writes either the stored value or the
 * derived one through SetDocumentInputTypeResult, marking it safe only when the two agree.
 */
namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Doctypes;
    using valreza.CaptureThis.Common.Enums;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses.Recognition;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Core.ServiceBase;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using Ninject;
    using System;
    using IoC_Kernel = valreza.AF.Common.IoC_Kernel;

    /// <summary>
    /// Document input type recognition.
    /// </summary>
    public class DocumentInputTypeRecognitionService : ServiceBase, IDocumentInputTypeRecognitionService
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentInputTypeRecognitionService));

        /// <summary>
        /// The field service.
        /// </summary>
        private readonly IFieldService _fieldService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentInputTypeRecognitionService"/> class.
        /// </summary>
        /// <param name="fieldService">The field service.</param>
        public DocumentInputTypeRecognitionService(IFieldService fieldService)
        {
            this._fieldService = fieldService;
        }

        /// <summary>
        /// Sets the document input type by custom setting.
        /// </summary>
        /// <param name="container">The record container.</param>
        public void SetDocumentInputTypeByCustomSetting(RecognitionContainer container)
        {
            // SetDocumentInputTypeResult fills in the result obtained here and adds it back to the
            // document as the final result for this field.
            var documentInputTypeField = this._fieldService.GetFieldByInternalName("DocumentInputType");
            var documentInputTypeResult = container.RecognitionDocument.GetOrCreateFinalResult(documentInputTypeField);
            // When the profile has no setting, Incoming is used. Only Incoming and Outgoing are
            // handled, so any other PossibleDocumentInputTypes value leaves the result and the
            // document untouched.
            var defaultDocumentInputType = container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.PossibleDocumentInputTypes, PossibleDocumentInputTypes.Incoming);
            if (defaultDocumentInputType == PossibleDocumentInputTypes.Incoming)
            {
                SetDocumentInputTypeResult(DocumentInputType.Incoming, container.RecognitionDocument, documentInputTypeResult, documentInputTypeField, true);
            }
            else if (defaultDocumentInputType == PossibleDocumentInputTypes.Outgoing)
            {
                SetDocumentInputTypeResult(DocumentInputType.Outgoing, container.RecognitionDocument, documentInputTypeResult, documentInputTypeField, true);
            }
        }

        /// <summary>
        /// Recognizes the document input type (incoming or outgoing)
        /// from existing values (addresses and custom settings and so on.)
        /// </summary>
        /// <param name="container">The record container.</param>
        /// <returns>The document input type.</returns>
        /// <exception cref="ArgumentNullException">
        /// If container is null
        /// </exception>
        public DocumentInputType RecognizeDocumentInputType(RecognitionContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            var documentInputTypeField = this._fieldService.GetFieldByInternalName("DocumentInputType");
            var documentInputTypeResult = container.RecognitionDocument.GetOrCreateFinalResult(documentInputTypeField);
            var documentInputType = DocumentInputType.Unknown;

            // Non-blank stored text must exactly name a DocumentInputType member. Otherwise
            // Enum.Parse throws ArgumentException, and this method does not catch it.
            if (documentInputTypeResult != null && !string.IsNullOrWhiteSpace(documentInputTypeResult.Text))
            {
                documentInputType = (DocumentInputType)Enum.Parse(typeof(DocumentInputType), documentInputTypeResult.Text);
                // Only an Incoming or Outgoing value with SafeByUser validity returns early. In
                // that case the result itself is not rewritten, so the user's validity is kept,
                // and only the document property is set.
                if ((documentInputType == DocumentInputType.Incoming || documentInputType == DocumentInputType.Outgoing) &&
                    documentInputTypeResult.Validity.State == ValidityState.SafeByUser)
                {
                    container.RecognitionDocument.DocumentInputType = documentInputType;
                    return documentInputType;
                }
            }

            // A missing result gives a null key through the null-conditional access, and the null
            // is passed on as it is to the private overload.
            var senderResult = container.RecognitionDocument.GetFinalResultByInternalName("SupplierRefId");
            var receiverResult = container.RecognitionDocument.GetFinalResultByInternalName("ReceiverOrganizationvalreZa3");
            var companyResult = container.RecognitionDocument.GetFinalResultByInternalName("CompanyOrganizationvalreZa3");

            var documentSender = senderResult?.Key;
            var documentReceiver = receiverResult?.Key;
            var documentCompany = companyResult?.Key;
            var recognizedDocumentInputType = RecognizeDocumentInputType(container.Profile, documentSender, documentReceiver, documentCompany);

            // The log service is resolved from the kernel on every call rather than injected
            // through the constructor.
            var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
            if (recognizedDocumentInputType == DocumentInputType.Unknown)
            {
                var logMessage = "Can not recognize DocumentInputType by: Company=" + documentCompany + " Sender=" + documentSender + " Receiver=" + documentReceiver;

                _log.Warn(logMessage);
                logService.WriteLog(container, logMessage, "Debug");
            }
            else
            {
                var logMessage = $"Recognized DocumentInputType {recognizedDocumentInputType} by: Company={documentCompany} Sender={documentSender} Receiver={documentReceiver}";

                _log.Info(logMessage);

                logService.WriteLog(container, logMessage, "Debug");
            }

            // When no text was stored, documentInputType is still Unknown. The derived value is
            // then written, and it counts as safe only if it is Unknown too. Example: stored
            // "Outgoing" without user validity and derived Outgoing gives Outgoing marked
            // SafeByRecognition; stored "Outgoing" and derived Incoming gives Outgoing marked
            // UnsafeByRecognition.
            bool isSafe = recognizedDocumentInputType == documentInputType;

            // A stored value that was not user-confirmed still wins over the derived one, so the
            // derivation only decides its validity.
            if (documentInputType != DocumentInputType.Unknown)
            {
                SetDocumentInputTypeResult(documentInputType, container.RecognitionDocument, documentInputTypeResult, documentInputTypeField, isSafe);
                return documentInputType;
            }
            else
            {
                SetDocumentInputTypeResult(recognizedDocumentInputType, container.RecognitionDocument, documentInputTypeResult, documentInputTypeField, isSafe);
                return recognizedDocumentInputType;
            }
        }

        /// <summary>
        /// Recognizes the document input type.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="receiver">The receiver.</param>
        /// <param name="company">The company.</param>
        /// <returns>The document input type.</returns>
        private static DocumentInputType RecognizeDocumentInputType(Domain.Entities.Profiles.Profile profile, string sender, string receiver, string company)
        {
            // A blank or null company disables both company comparisons below, leaving only the
            // client checks and the profile default.
            var hasCompany = !string.IsNullOrWhiteSpace(company);

            if (hasCompany)
            {
                // The company key is prefixed with the client address type so it has the same form
                // as the receiver and sender keys it is compared with, ignoring case in the
                // current culture.
                company = $"{OrganizationvalreZaAddressType.Client}{company}";
            }

            // The company-as-receiver check runs before the company-as-sender check, so if the
            // company key matches both, the result is Incoming.
            if (hasCompany && company.Equals(receiver, StringComparison.CurrentCultureIgnoreCase))
            {
                _log.Info("RecognizeDocumentInputType: Receiver=" + receiver + " is Company=" + company);

                return DocumentInputType.Incoming;
            }
            else if (hasCompany && company.Equals(sender, StringComparison.CurrentCultureIgnoreCase))
            {
                _log.Info("RecognizeDocumentInputType: Sender=" + sender + " is Company=" + company);

                return DocumentInputType.Outgoing;
            }
            else if (OrganizationvalreZaAddressType.IsClient(receiver) && !OrganizationvalreZaAddressType.IsClient(sender))
            {
                _log.Info("RecognizeDocumentInputType: Receiver=" + receiver + " is Company and Sender " + sender + " is no Company");

                return DocumentInputType.Incoming;
            }
            else if (!OrganizationvalreZaAddressType.IsClient(receiver) && OrganizationvalreZaAddressType.IsClient(sender))
            {
                _log.Info("RecognizeDocumentInputType: Receiver=" + receiver + " is no Company and Sender " + sender + " is Company");

                return DocumentInputType.Outgoing;
            }
            else
            {
                // When the profile has no DefaultDocumentInputType setting, Incoming is returned.
                var defaultDocumentInputType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.DefaultDocumentInputType, DocumentInputType.Incoming);

                _log.Warn($"RecognizeDocumentInputType use default from Profile.DefaultDocumentInputType={defaultDocumentInputType}");

                return defaultDocumentInputType;
            }
        }

        /// <summary>
        /// Sets the document input type result.
        /// </summary>
        /// <param name="documentInputType">Type of the document input.</param>
        /// <param name="document">The document.</param>
        /// <param name="documentInputTypeResult">The document input type result.</param>
        /// <param name="documentInputTypeField">The document input type field.</param>
        /// <param name="isSafe">if set to <c>true</c> [is safe].</param>
        private static void SetDocumentInputTypeResult(DocumentInputType documentInputType, RecognitionDocument document, RecognitionResult documentInputTypeResult, Field documentInputTypeField, bool isSafe)
        {
            // Page, recognition source, validity and value type are overwritten on every call,
            // whatever the result held before. Then the text and the typed value are set together.
            documentInputTypeResult.Page = 1;
            documentInputTypeResult.RecognitionSource = RecognitionSource.LogicBaseRecognition;
            documentInputTypeResult.Validity = isSafe ? ValidityContainer.SafeByRecognition : ValidityContainer.UnsafeByRecognition;
            documentInputTypeResult.ValueType = typeof(DocumentInputType);
            documentInputTypeResult.Set(documentInputType.ToString(), documentInputType);

            // The final result and the document property are written together, so both always hold
            // the same type after this method.
            document.AddFinalResult(documentInputTypeField, documentInputTypeResult);
            document.DocumentInputType = documentInputType;
        }
    }
}
