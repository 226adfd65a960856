/*
 * Translates system log messages into a language chosen for each document. For a DocumentContainer
 * it resolves the profile and client from the header. It reads the LCID from the profile's
 * client-specific or global setting and passes the key, LCID and message to the translation
 * service. When the LCID is not one of the session's available LCIDs, the session default is used
 * instead. Errors are logged, and the untranslated message or the session's current LCID is
 * returned instead. The one exception is a null container passed to Translate, which throws to the
 * caller.
 */
namespace valreza.Learning.Core.Services
{
    using System;
    using System.Linq;
    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Profiles;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses.Clients;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Translation.Service;
    using valreza.Workflow.Core;
    using Ninject;

    public class SystemLogTranslationHelper : ISystemLogTranslationHelper
    {
        #region Constants and Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(SystemLogTranslationHelper));

        #endregion

        #region Public Methods and Operators

        public string Translate(DocumentContainer documentContainer, string translationKey)
        {
            // The key doubles as the fallback message, so an untranslated key is returned if
            // nothing can be translated.
            string translatedMessage = this.Translate(documentContainer, translationKey, translationKey);
            return translatedMessage;
        }

        public string Translate(DocumentContainer documentContainer, string translationKey, string messageToTranslate)
        {
            // This check sits outside the try so that ArgumentNullException reaches the caller
            // instead of being logged and swallowed.
            if (documentContainer == null)
            {
                throw new ArgumentNullException("documentContainer");
            }

            try
            {
                Domain.Entities.Addresses.Clients.Client client;
                Profile profile;

                GetClientAndProfile(documentContainer, out client, out profile);

                // Without a client no translation is attempted and the original message comes
                // back. A null profile is still passed on.
                if (client != null)
                {
                    string translatedMessage = this.Translate(profile, client.ExternalNumber, translationKey, messageToTranslate);
                    return translatedMessage;
                }

                // Reached when clientService.Get returned null for the header's ClientId.
                return messageToTranslate;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                return messageToTranslate;
            }
        }

        private static void GetClientAndProfile(
            DocumentContainer documentContainer,
            out Domain.Entities.Addresses.Clients.Client client,
            out Profile profile)
        {
            if (documentContainer == null)
            {
                throw new ArgumentNullException("documentContainer");
            }

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            // A positive AssignedProfileId takes priority. Otherwise the profile is looked up by
            // AssignedProfileName.
            profile = documentContainer.Header.AssignedProfileId > 0
                                           ? profileService.GetById(documentContainer.Header.AssignedProfileId)
                                           : profileService.GetByName(documentContainer.Header.AssignedProfileName);

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

            int clientId = documentContainer.Header.ClientId;
            // The client is not checked here; callers handle a null client themselves.
            client = clientService.Get(clientId);
        }

        public string Translate(Profile profile, string externalClientNumber, string translationKey, string messageToTranslate)
        {
            try
            {
                // Any failure here or in the service is caught below and yields
                // messageToTranslate.
                int lcid = this.GetLCID(profile, externalClientNumber);

                var translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();
                string translatedMessage = translationService.Translate(translationKey, lcid, messageToTranslate);
                return translatedMessage;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                return messageToTranslate;
            }
        }

        public int GetLCID(DocumentContainer documentContainer)
        {
            try
            {
                Domain.Entities.Addresses.Clients.Client client;
                Profile profile;

                GetClientAndProfile(documentContainer, out client, out profile);

                // A null client makes client.ExternalNumber throw. The catch then returns
                // Current_LCID, which also happens for a null container, because this overload has
                // no check outside the try.
                return this.GetLCID(profile, client.ExternalNumber);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                // This fallback is the session's current LCID, unlike the Default_LCID used when a
                // configured value is not available.
                return TranslationSession.Instance.Current_LCID;
            }
        }

        public int GetLCID(Profile profile, string externalClientNumber)
        {
            try
            {
                int default_LCID = TranslationSession.Instance.Default_LCID;
                // Default_LCID is also the fallback value for the setting. Example: if the setting
                // yields 5 and Available_LCIDs is {3, 5}, 5 is returned. If it yields 8, the check
                // below replaces it with Default_LCID.
                int lcid = profile.GetCustomSettingValueForClientOrGlobal(
                    ProfileCustomSettingConstants.TRANSLATION_DEFAULT_LCID,
                    default_LCID,
                    externalClientNumber);
                if (!TranslationSession.Instance.Available_LCIDs.Any(x => x == lcid))
                {
                    lcid = default_LCID;
                }

                return lcid;
            }
            catch (Exception exception)
            {
                _log.Error(exception);
                return TranslationSession.Instance.Current_LCID;
            }
        }

        #endregion
    }
}
