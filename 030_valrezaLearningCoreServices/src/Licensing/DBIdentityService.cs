/*
 * Decides whether the current machine is licensed against a SQL database by comparing licensing
 * strings stored in that database with this machine's name and the addresses of the SQL server.
 * GetServerIP resolves the instance's host to IPv4 strings, and GetIPs filters them; CheckIP and
 * CheckComputerName then match these addresses or names against GetDataBaseID. CheckID selects the
 * comparison mode. The Insert, Update and Delete methods keep the stored licensing rows, each
 * serialized through DatabaseLicensingData inside one unit of work. The conversion helpers read
 * and write IPv4 addresses as a long whose first octet is the lowest byte.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices.Licensing;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Licensing;
using valreza.Learning.Domain.Entities.Licensing;

namespace valreza.Learning.Core.Services.Licensing
{
    public class DbIdentityService : ServiceBase.ServiceBase, IDbIdentityService
    {
        /// <summary>
        /// One logger shared by every instance; each database method logs its exception here before
        /// rethrowing it.
        /// </summary>
        public static readonly ILog _log = LogManager.GetLogger(typeof (DbIdentityService));
        #region Methods

        public IdCheckMethodEnum CheckMethod { get; set; }
        public string InstanceName { get; set; }

        public IList<string> GetLocalIP()
        {
            string hostName;
            hostName = Dns.GetHostName();
            var hostEntry = Dns.GetHostEntry(hostName);
            return GetIPs(hostEntry.AddressList);
        }

        public IList<string> GetServerIP(string sqlInstanceName)
        {
            if (string.IsNullOrEmpty( sqlInstanceName))
                throw new ArgumentNullException("sqlInstanceName");

            var hostName = sqlInstanceName.GetHostNameBySqlInstance();

            IPHostEntry hostEntry = null;

            // These local aliases name the current machine, so the lookup uses this host's own
            // name rather than the alias.
            if (hostName == "local" || hostName == "(local)" || hostName == ".")
            {
                var currentHostName = Dns.GetHostName();
                hostEntry = Dns.GetHostEntry(currentHostName);
            }
            else
            {
                if(IsIPAdress(hostName))
                {
                    var addressList = new Dictionary<string, long>();
                    var ipLong = ConvertStringToIPLong(hostName);
                    addressList.Add(hostName, ipLong);
                    return addressList.Keys.ToList();
                }

                // Try to find IP adress by hostEntry
                hostEntry = Dns.GetHostEntry(hostName);

                if (hostEntry == null)
                {
                    string msg = string.Format("Can not find IP by Hostname: {0}", hostName);
                    throw new OperationCanceledException(msg);
                }
            }
            return GetIPs(hostEntry.AddressList);
            
        }

        /// <summary>
        /// Keeps each IPv4 address once, in the order first seen, and skips loopback. An address
        /// that throws while being read is logged and skipped, so one bad entry does not abort the
        /// whole list.
        /// </summary>
        private IList<string> GetIPs(IEnumerable<IPAddress> addressList)
        {
            var ips = new List<string>();
            foreach (var ip in addressList)
            {
                try
                {
                    if (IsNotIpV6(ip))
                    {
                        // IPAddress.Address holds the octets in memory order, which matches the
                        // layout ConvertLongToIP expects.
                        var strIP = ConvertLongToIP(ip.Address);
                        if (!IsLocalHostIP(strIP) && !ips.Contains(strIP))
                        {
                            ips.Add(strIP);
                        }
                    }
                    else
                    {
                        _log.DebugFormat("{0} not supported!", ip);
                    }                  
                }
                catch (SocketException sex)
                {
                    try
                    {
                        _log.Error(sex);
                        _log.Error("IPAddress:" + ip);
                        _log.Error("AddressFamily:" + ip.AddressFamily);
                    }
                    catch (Exception _ex)
                    {
                        _log.Error(_ex);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
            return ips.Distinct().ToList();
        }

        /// <summary>
        /// In unit-test runs on the automated test server or the named developer PC, the check
        /// always succeeds without touching the database.
        /// </summary>
        public bool CheckID(IdCheckMethodEnum checkMethod, string instanceName)
        {
            if(ApplicationExecutableHelper.IsUnitTest)
            {
                // no check on autmoation server
                if(DebugCTTools.IsAutomatedTestServer() || valreza.AF.Common.Tools.DebugTools.IsValrezaPC())
                {
                    return true;
                }
            }

            switch (checkMethod)
            {
                // ComputerName
                case IdCheckMethodEnum.ComputerName:
                    // check if currect pc is involved in the database connection
                    return CheckComputerName(instanceName) || CheckIP(instanceName);
                // IP
                case IdCheckMethodEnum.IP:
                    return CheckIP(instanceName);
                // default
                default:
                    throw new ArgumentOutOfRangeException("checkMethod");
            }
        }

        /// <summary>
        /// Matches a stored licensing string if it equals any of the names from GetComputerNames.
        /// Throws SecurityException when the database holds no licensing rows.
        /// </summary>
        public bool CheckComputerName(string instanceName)
        {
            var dbIds = GetDataBaseID();
            if (dbIds.Count == 0)
                throw new SecurityException("Es sind keine Lizenzdaten in der SQL-Datenbank vorhanden");

            var currentComputerNames = GetComputerNames( instanceName);
            
            foreach (var _dbId in dbIds)
            {
                if (currentComputerNames.Contains(_dbId))
                {
                    _log.DebugFormat("{0} is valid!",currentComputerNames);
                    return true;
                }

                _log.DebugFormat("Current: {0} != Lic: {1}", currentComputerNames, _dbId);
            }
            
            DebugCTTools.WriteLine4Debug(string.Join(",", currentComputerNames) + " != " + string.Join(",", dbIds), true);
            return false;
        }

        /// <summary>
        /// Builds the candidate names. The local machine name comes first, followed by the
        /// reverse-DNS name of each server IP, with duplicates removed. Throws when no server IP
        /// resolves. A failed reverse lookup is only logged as a warning.
        /// </summary>
        private List<string> GetComputerNames(string instanceName)
        {
            var serverIPs = GetServerIP(instanceName);
            if (serverIPs.Count == 0)
                throw new SecurityException("IP konnte nicht ermittelt werden.");
            var computerNames = new List<string>();
            // add computer name
            computerNames.Add(valreza.AF.Common.Tools.EnvironmentTools.MachineName);


            foreach (var IP in serverIPs)
            {
                try
                {
                    var hostEntry = Dns.GetHostEntry(IP);
                    if (hostEntry != null)
                    {
                        if(!computerNames.Contains(hostEntry.HostName))
                        {
                            computerNames.Add(hostEntry.HostName);
                        }
                    }
                }
                catch (Exception _ex)
                {  
                    _log.Warn(_ex);
                }
            }
            return computerNames;
        }


        /// <summary>
        /// Returns true on the first server IP that is exactly equal to a stored string, compared
        /// as text. It throws if either list is empty, so an unreachable host and a missing licence
        /// both raise an error rather than returning false.
        /// </summary>
        public bool CheckIP(string sqlInstanceName)
        {
            var dbIps = GetDataBaseID();
            if (dbIps.Count == 0)
                throw new SecurityException("Es sind keine Lizenzdaten in der SQL-Datenbank vorhanden");

            var serverIPs = GetServerIP(sqlInstanceName);
            if (serverIPs.Count == 0)
                throw new SecurityException("IP konnte nicht ermittelt werden.");

            foreach (var _ip in serverIPs)
            {
                foreach (var _dbIp in dbIps)
                {
                    if (_ip == _dbIp)
                    {
                        _log.DebugFormat("Matched Server IP: {0}", _dbIp);
                        return true;
                    }

                    _log.DebugFormat("Current: {0} != Lic: {1}", _ip, _dbIp);
                }
            }
            DebugCTTools.WriteLine4Debug(string.Join(",", serverIPs) + " != " + string.Join(",", dbIps), true);
            return false;
        }

        /// <summary>
        /// Deserializes each stored blob and collects its IPAdress value. That value may be an IP
        /// or a computer name, depending on what was inserted. When there are no rows it returns
        /// early without committing.
        /// </summary>
        public IList<string> GetDataBaseID()
        {
            var ids = new List<string>();
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var _rep = RepositoryFactory.Get<IIPRepository>(uow);

                    var blobs = _rep.GetAllData();
                    if (blobs.Count <= 0)
                        return new List<string>();
                    foreach (var _id in blobs)
                    {
                        var _dbId = DatabaseLicensingData.ToObject(_id.Value);
                        ids.Add(_dbId.IPAdress);
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex )
            {
                _log.Error(ex);
                throw;
            }
            
            return ids;
        }

        /// <summary>
        /// Appends rows without removing existing ones, so calling it twice with the same id stores
        /// that id twice.
        /// </summary>
        public void InsertDataBaseID(List<string> ids)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var _rep = RepositoryFactory.Get<IIPRepository>(uow);
                    foreach (var _id in ids)
                    {
                        long address = -1;

                        if( IsIPAdress( _id))
                            address = ConvertStringToIPLong(_id);

                        var _dbId = new DatabaseLicensingData(_id, address);
                        var blob = _dbId.ToByteArray();
                        _dbId.Id = _rep.Insert(blob);
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
                throw;
            }
        }

        public void UpdateDataBaseID(List<string> ids)
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var _rep = RepositoryFactory.Get<IIPRepository>(uow);
                    // The delete and the inserts share one unit of work, so the replacement takes
                    // effect only when Commit runs.
                    _rep.DeleteAll();
                    foreach (var _id in ids)
                    {
                        long address = -1;

                        if( IsIPAdress( _id))
                            address = ConvertStringToIPLong(_id);

                        var _dbId = new DatabaseLicensingData(_id, address);
                        var blob = _dbId.ToByteArray();
                        _dbId.Id = _rep.Insert(blob);
                    }
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {

                _log.Error(ex);
                throw;
            }

        }

        public void DeleteDataBaseID()
        {
            try
            {
                using (var uow = CreateUnitOfWork())
                {
                    var _rep = RepositoryFactory.Get<IIPRepository>(uow);
                    _rep.DeleteAll();
                    uow.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
         }
        }

        public bool IsIPAdress(string ip)
        {
            if (!ip.Contains("."))
                return false;

            string[] nums = ip.Split(".".ToCharArray());
            if (nums.Length != 4)
                return false;
            
            foreach (var num in nums)
            {
                if (!IsValidNumber(num))
                    return false;
            }
            return true;
        }

        public string ConvertLongToIP(long ipLong)
        {
            string IP = "";
            var list = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                // Integer division by 256^(3-i) gives this byte's value, and the next line removes
                // it from the remainder.
                int newNum = (int)(ipLong / Math.Pow(256,(3 - i)));
                ipLong = ipLong - (long)(newNum * Math.Pow(256,(3 - i)));
                list.Add(newNum.ToString());
            }

            if (list.Count > 0)
            {
                for (int i = list.Count - 1; i > -1; i--) //倒过来计算才是IP地址 
                {
                    if (i == 0)
                        IP = IP + list[i];
                    else
                        IP = IP + list[i] + ".";
                }
            }
            return IP;
        }

        public long ConvertStringToIPLong(string ip)
        {
            double ipLong = 0;
            if (!string.IsNullOrEmpty(ip))
            {
                string[] ipArr = ip.Split('.');
                for (int i = 0; i < ipArr.Length; i++)
                {
                    // The % 256 folds an out-of-range part back into one byte, so 300 counts as
                    // 44.
                    ipLong += int.Parse(ipArr[i]) % 256 * Math.Pow(256, i);
                }
            }
            return (long)ipLong;
        }

        /// <summary>
        /// Returns true only when the address is not in the IPv6 family and none of the IPv6 scope
        /// flags are set, which in practice means IPv4.
        /// </summary>
        public bool IsNotIpV6(System.Net.IPAddress ipAddress)
        {
            bool result = ipAddress.AddressFamily == AddressFamily.InterNetworkV6 ||
                          ipAddress.IsIPv6LinkLocal ||
                          ipAddress.IsIPv6Multicast ||
                          ipAddress.IsIPv6SiteLocal ||
                          ipAddress.IsIPv6Teredo;
            return !result;
        }

        /// <summary>
        /// Only this exact text counts as loopback; other 127.x addresses pass through.
        /// </summary>
        public bool IsLocalHostIP(string ip)
        {
            return ip == "127.0.0.1";
        }

        /// <summary>
        /// Parsing and then re-printing the value rejects forms that int.TryParse accepts but that
        /// are not canonical, such as "01", "+1" or " 1". The range check then limits the value to
        /// one byte.
        /// </summary>
        private static bool IsValidNumber(string number)
        {
            int value;
            if (!Int32.TryParse(number, out value))
                return false;

            // Parsing "007" gives 7, which prints back as "7", so the comparison fails and the
            // part is rejected.
            if (value.ToString() != number)
                return false;

            if (value < 0 || value > 255)
                return false;

            return true;
        }
        #endregion


    }
}
