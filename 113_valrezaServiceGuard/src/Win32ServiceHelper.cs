/*
 * Looks up a Windows service's start mode through WMI and keeps results in a static cache so
 * repeated lookups skip the query.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Data.Cache.Cache;
using System;
using System.Collections.Generic;
using System.Management;

namespace valreza.ServiceGuard
{
    public static class Win32ServiceHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Win32ServiceHelper));

        private static readonly FixedSizeCache<string, string> _cache = new FixedSizeCache<string, string>(100, 300);


        public static string GetStartMode(string serviceName, bool ignoreCache = false)
        {
            try
            {
                string startMode;
                // With ignoreCache set, WMI is queried even if a cached value exists.
                if (!ignoreCache && _cache.TryGetValue(serviceName, out startMode))
                {
                    return startMode;
                }

                // Backslashes are doubled and single quotes escaped so the name stays a valid
                // quoted WQL literal; a null name is queried as empty.
                string escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
                string query = $"SELECT StartMode FROM Win32_Service WHERE Name = '{escapedServiceName}'";
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementBaseObject mo in searcher.Get())
                    {
                        using (mo)
                        {
                            string startMode2 = mo["StartMode"]?.ToString();
                            _cache.TryAdd(serviceName, startMode2);
                            // Only the first matching object is read and cached.
                            return startMode2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Reached when no service matches or the query throws; this empty result is not
            // cached.
            return string.Empty;
        }
    }
}
