/*
 * Basic row with level-2 and level-3 unit lists, both starting empty, which the distributor step
 * treats as no assignment.
 */
using System.Collections.Generic;

namespace valreza.ImportExport.ExternalDataImport.Model
{
    public class BasicDatasourceRowImportModel : BaseDatasourceRowImportModel
    {
        public IList<string> CompanyOrganizationalUnits2 { get; set; } = new List<string>();
        public IList<string> CompanyOrganizationalUnits3 { get; set; } = new List<string>();
    }
    }
