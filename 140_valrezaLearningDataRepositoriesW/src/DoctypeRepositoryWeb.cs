using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Doctypes;

namespace valreza.Learning.Data.Repositories.Web
{
    public partial class DoctypeRepositoryWeb : RepositoryBase, IDoctypeRepository
    {
        /// <summary>
        /// Each member below is a direct pass-through to WebConnection.Proxy.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DoctypeRepositoryWeb));

        public DoctypeRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public List<Doctype> GetAllDoctypes()
        {
            return WebConnection.Proxy.GetAllDoctypes();
        }

        public Doctype GetDoctype(int id)
        {
            // Lookup by id is done remotely, including the result when no doctype has that id.
            return WebConnection.Proxy.GetDoctype(id);
        }

        public List<DoctypeField> GetAllDoctypeFields()
        {
            return WebConnection.Proxy.GetAllDoctypeFields();
        }

        public List<string> GetDoctypeNames()
        {
            // Returns only the names, which is cheaper than GetAllDoctypes when only names are
            // needed.
            return WebConnection.Proxy.GetDoctypeNames();
        }

        public List<DoctypeTable> GetAllDoctypeTables() {
            return WebConnection.Proxy.GetAllDoctypeTables();
        }
    }


}
