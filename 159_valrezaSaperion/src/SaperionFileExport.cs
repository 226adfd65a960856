/*
 * Archives one document through the Saperion web-service client and records the returned
 * identifiers on the document container. Export reads connection settings from the profile's
 * custom settings, falling back to defaults, and builds the file name from a template. It then
 * either logs in, archives and logs off, or makes dummy ids when the dummy-export setting is on.
 * Both ids must be non-empty, otherwise OperationCanceledException is thrown. The HdocId then
 * becomes the container's ExternalArchiveKey, and SapDocId and SapFilename fields are added. The
 * archive id and barcode fields feed WriteLog.
 */
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Log;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using System;
using System.IO;
using Ninject;
using valreza.Saperion.WebServiceClients;

namespace valreza.Saperion
{
    public class SaperionFileExport
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(SaperionFileExport));
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

        private string _archiveId;
        private string _barcode;

        #region Export

        public void Export(string directoryName, Profile profile, DocumentContainer documentContainer)
        {
            var userName = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Saperion_UserName, "archive_user");
            var passwort = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Saperion_Pw, "<PASSWORD>");
            var urlArchiv = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Saperion_UrlArchiv, "http://archive-server.example:8080/scr-webservices/soap/ArchiveService");
            var urlAuth = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Saperion_UrlAuth, "http://archive-server.example:8080/scr-webservices/soap/AuthenticationService");
            var scrDDC = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Saperion_DDC, "KNO_BS");

            // This runs before _archiveId is set, so on a fresh instance the WriteLog call below
            // writes nothing to the log service.
            var fileName = GetSaperionFileName(profile, documentContainer);
            WriteLog("Saperion Filename: " + fileName, "Debug");
            _log.Debug("Saperion Filename: " + fileName);

            _archiveId = $"{documentContainer.Header.DocumentId}" ?? "";
            _barcode = documentContainer.GetTextOfFieldByInternalName("Barcode") ?? documentContainer.Barcode;
            // Cleared up front so that a failed archive leaves no key from an earlier export on
            // the container.
            documentContainer.ExternalArchiveKey = string.Empty;

            string sapDocId;
            string hDocId;

            // The setting's default comes from a DebugTools machine check, so dummy mode can be
            // active without an explicit profile setting.
            if (profile.GetCustomSettingValue("Saperion_DummyExport", DebugTools.IsCurrentPc(DebugTools.CompanyPc.Radovan)))
            {
                WriteLog("Saperion_DummyExport=true", "Warning");
                // Takes the first eight characters of the archive id, upper-cased; an id shorter
                // than eight characters makes Substring throw.
                var documentId = _archiveId.Substring(0, 8).ToUpper();
                sapDocId = $"hDocIdDummy{documentId}";
                hDocId = $"SapDocIdDummy{documentId}";
            }
            else
            {
                WriteLog("Saperion WS Auth Url:" + urlAuth, "Debug");
                var saperionClient = new SaperionClient(_archiveId, _barcode);
                var token = saperionClient.LoginUser(userName, passwort, 1, "", urlAuth);
                WriteLog("Saperion Token received", "Debug");
                _log.Info("Saperion Token received");
                // A token of "0" or a blank token counts as a failed login and aborts before any
                // archive call.
                if (token == "0" || string.IsNullOrWhiteSpace(token)) throw new OperationCanceledException("Login failed.");
                WriteLog("Saperion WS Archiv Url:" + urlArchiv, "Debug");
                // Archive returns the HdocId and passes the SapDocId out; if Archive throws,
                // LogOff is not reached.
                hDocId = saperionClient.Archive(token, documentContainer, scrDDC, fileName, out sapDocId, urlArchiv);
                saperionClient.LogOff(token, urlAuth);
            }

            if (string.IsNullOrEmpty(hDocId))
                throw new OperationCanceledException("HdocId is empty");

            if (string.IsNullOrEmpty(sapDocId))
                throw new OperationCanceledException("SapDocId is empty");

            WriteLog("Saperion HdocId: " + hDocId, "Debug");
            WriteLog("Saperion SapDocId: " + sapDocId, "Debug");
            documentContainer.ExternalArchiveKey = hDocId;
            var field = new DocumentField(9999, "SapDocId", "SapDocId") { Text = sapDocId, InternalValue = sapDocId };
            // An existing SapDocId field is left unchanged, so in that case the new id reaches the
            // container only through ExternalArchiveKey.
            if (!documentContainer.FieldCollection.ContainsKey("SapDocId"))
            {
                documentContainer.FieldCollection.Add("SapDocId", field);
            }

            var sapField = new DocumentField(8888, "SapFilename", "SapFilename") { Text = fileName, InternalValue = fileName };
            if (!documentContainer.FieldCollection.ContainsKey("SapFilename"))
            {
                documentContainer.FieldCollection.Add("SapFilename", sapField);
            }
        }

        #region Dateiname

        /// <summary>
        /// Fills the placeholders in the Saperion_FileName template from the container's fields
        /// through the adapter; the default template is "{Barcode}".
        /// </summary>
        private string GetSaperionFileName(Profile profile, DocumentContainer documentContainer)
        {
            var replacer = IoC_Kernel.Kernel.Instance.Get<IFieldTextBuilder>();
            var replacerAdapter = new DocumentContainerGetFieldTextAdapter(documentContainer);

            var filenameTemplate = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Saperion_FileName, "{Barcode}");

            return replacer.CreateText(filenameTemplate, replacerAdapter);
        }
        #endregion

        protected void WriteLog(string message, string logtype = "Info")
        {
            // Same guard as in the pre-export hook: entries are written only once an archive id is
            // known.
            if (!string.IsNullOrEmpty(_archiveId))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, EnvironmentTools.UserName, "Saperion File Export");
            }
        }

        #endregion
    }
}
