/*
 * Calls the installer API through WebClient. The two Create methods fetch JSON lists into the
 * containers and record the outcome in the matching ConnectionStatus. The Download methods save
 * one file, named by its full name, into a local folder. Errors are logged and reported as a
 * status or a false result rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using log4net;
using Newtonsoft.Json;
using valreza.Installer.Api.DataContainer.Container.CaptureThis;
using valreza.Installer.Api.DataContainer.Container.PartnerDatenbank;
using valreza.Installer.Api.Stammdaten.CaptureThis;
using valreza.Installer.Api.Stammdaten.PartnerDatenbank;
using valreza.Installer.Logging;

namespace valreza.Installer.ApiClient
{
    /// <summary>
    /// Result of the last call to one list of the installer API.
    /// </summary>
    public class ConnectionStatus
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Client of the installer API: lists the offered versions and databases as JSON and
    /// downloads the files by their full name.
    /// </summary>
    public class ApiClient
    {
        private static readonly ILog Log = LogManager.GetLogger("ApiClient");
        private readonly string _baseUrl;

        public ConnectionStatus CaptureThisVersionConnectionStatus { get; private set; } = new ConnectionStatus();
        public ConnectionStatus DatabaseConnectionStatus { get; private set; } = new ConnectionStatus();
        public CaptureThisVersionContainer MyCaptureThisVersionContainer { get; private set; } = new CaptureThisVersionContainer();
        public PartnerDatabaseContainer MyPartnerDatabaseContainer { get; private set; } = new PartnerDatabaseContainer();

        public ApiClient(string baseUrl)
        {
            // Normalised to one trailing slash, so routes are appended directly whether or not the
            // given base ended with a slash.
            _baseUrl = baseUrl.TrimEnd('/') + "/";
        }

        public void CreateCaptureThisVersion()
        {
            // Each call replaces the status object. On failure the container keeps the list it had
            // before, because the setter only runs after a successful read.
            CaptureThisVersionConnectionStatus = GetList<CaptureThisVersion>("CaptureThis/Versionen", l => MyCaptureThisVersionContainer.Versionen = l);
        }

        public void CreatePartnerDatenbank()
        {
            DatabaseConnectionStatus = GetList<PreparedProductDatabase>("PartnerDatenbank/Datenbanken", l => MyPartnerDatabaseContainer.Datenbanken = l);
        }

        public bool DownloadCaptureThis(string fullName, string fileName, string destinationPath)
        {
            return Download("CaptureThis/Download", fullName, fileName, destinationPath);
        }

        public bool DownloadPartnerDatenbank(string fullName, string fileName, string destinationPath)
        {
            return Download("PartnerDatenbank/Download", fullName, fileName, destinationPath);
        }

        public bool DownloadThirdParty(string fullName, string fileName, string destinationPath)
        {
            return Download("ThirdParty/Download", fullName, fileName, destinationPath);
        }

        private ConnectionStatus GetList<T>(string route, Action<List<T>> setList)
        {
            try
            {
                using (var wc = new WebClient())
                {
                    // A JSON body of null deserialises to null and is stored as an empty list, so
                    // a successful call never leaves a null list.
                    setList(JsonConvert.DeserializeObject<List<T>>(wc.DownloadString(_baseUrl + route)) ?? new List<T>());
                }

                return new ConnectionStatus { Success = true };
            }
            catch (Exception ex)
            {
                // Any failure, whether network or JSON, is logged and returned as an unsuccessful
                // status carrying the exception message.
                LoggingInstaller.LogError(ex, Log);
                return new ConnectionStatus { Success = false, Message = ex.Message };
            }
        }

        private bool Download(string route, string fullName, string fileName, string destinationPath)
        {
            var targetFile = Path.Combine(destinationPath, fileName);
            try
            {
                // The destination folder is created when absent and left as it is otherwise.
                Directory.CreateDirectory(destinationPath);
                using (var wc = new WebClient())
                {
                    // The full name is escaped as the file query parameter, so spaces or slashes
                    // in it reach the server as one value.
                    wc.DownloadFile(_baseUrl + route + "?file=" + Uri.EscapeDataString(fullName), targetFile);
                }

                return File.Exists(targetFile);
            }
            catch (Exception ex)
            {
                LoggingInstaller.LogError(ex, Log);
                // A partly written target file is deleted so that no incomplete download stays
                // behind, and the result is then false.
                if (File.Exists(targetFile)) File.Delete(targetFile);
                return false;
            }
        }
    }
}
