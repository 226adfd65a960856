/*
 * Reads installation details of Windows services: the ImagePath registry value, plus the
 * executable path and logon account through WMI's Win32_Service. GetCurrentService scans all
 * installed services and returns the first whose ImagePath contains this application's file name.
 * It returns null if none match or if enumeration fails. The WMI lookups log errors and return
 * "N/A" instead of throwing.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using Microsoft.Win32;
using System;
using System.Management;
using System.ServiceProcess;

namespace valreza.Update.Downloader.Services
{
    public static class ServiceControllerExtension
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ServiceControllerExtension));

        public static string GetImagePath(this ServiceController service)
        {
            // A missing key or value yields an empty string, so callers can use Contains without a
            // null check.
            var result = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\" + service.ServiceName,
                "ImagePath", 
                string.Empty)?.ToString() ?? "";
            return result;
        }

        /// <summary>
        /// https://stackoverflow.com/questions/3810326/how-to-find-the-directory-where-a-windows-service-is-installed
        /// </summary>
        public static string GetPathForServiceName(this ServiceController service)
        {
            try
            {
                ManagementObject wmiService = GetManagementObjectForServiceName(service);
                string result = wmiService["PathName"].ToString();
                // When the path mentions "passw" in any case, everything from ".exe" onward is
                // dropped. For example, "C:\svc\app.exe -password x" becomes "C:\svc\app". Without
                // ".exe", Substring throws and the method returns "N/A".
                if (result.ToLower().Contains("passw"))
                {
                    var index = result.IndexOf(".exe"); // Sonst ist Prarameter enthalten
                    result = result.Substring(0, index);
                }
                return result;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                return "N/A";
            }
        }

        private static ManagementObject GetManagementObjectForServiceName(ServiceController service)
        {
            // Builds a WMI object path from the service name. Get() loads its properties and
            // throws if no such service exists.
            var wmiService = new ManagementObject("Win32_Service.Name='" + service.ServiceName + "'");
            wmiService.Get();
            return wmiService;
        }

        public static string GetUserForServiceName(this ServiceController service)
        {
            try
            {
                ManagementObject wmiService = GetManagementObjectForServiceName(service);
                string result = wmiService["startname"].ToString();
                return result;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                return "N/A";
            }
        }
        public static ServiceController GetCurrentService()
        {
            try
            {
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController service in services)
                {
                    var serviceImagePath = service.GetImagePath();
                    // The first match wins, and because this is a substring test the name may
                    // appear anywhere in the registered command line.
                    if (serviceImagePath.Contains(EnvironmentTools.ApplicationFileName)) return service;
                }
                return null;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
                return null;
            }
        }
    }
}
