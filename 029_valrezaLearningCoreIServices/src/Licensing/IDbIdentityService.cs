/*
 * Contract for database identity checks. It reads local and server IP addresses and stored
 * database ids, and checks IP, computer name or id for a SQL instance. It also inserts, updates or
 * deletes the stored ids.
 */
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Licensing;
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices.Licensing
{
    public interface IDbIdentityService : IService
    {
        IList<string> GetLocalIP();
        IList<string> GetServerIP(string sqlInstanceName);
        IList<string> GetDataBaseID();
        bool CheckIP(string sqlInstanceName);
        bool CheckComputerName(string sqlInstanceName);
        bool CheckID(IdCheckMethodEnum checkMethod, string instanceName);
        void InsertDataBaseID(List<string> ids);
        void UpdateDataBaseID(List<string> ids);
        void DeleteDataBaseID();
        bool IsIPAdress(string id);
    }
}
