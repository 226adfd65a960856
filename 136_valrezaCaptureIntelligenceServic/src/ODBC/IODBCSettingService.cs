/*
 * Defines storage operations for ODBCSetting records: insert, update and delete single items, and
 * read all of them as a list.
 */
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.CI.ODBC;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;

namespace valreza.CaptureIntelligence.Services.ODBC
{
    public interface IODBCSettingService
    {
        void Insert(ODBCSetting item);
        void Update(ODBCSetting item);
        void Delete(ODBCSetting item);
        IList<ODBCSetting> GetAll();
    }
}
