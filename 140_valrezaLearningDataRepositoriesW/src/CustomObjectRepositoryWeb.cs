/*
 * Implements ICustomObjectRepository for the web variant on top of RepositoryBase, and all three
 * of its members, delete, look-up by name and insert, throw NotImplementedException, so any call
 * made through the interface fails at once.
 */
using System.Collections.Generic;
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.CustomObjects;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Holds only the unit of work; the web connection offers none of its calls, so every member
    /// throws.
    /// </summary>
    public class CustomObjectRepositoryWeb : RepositoryBase, ICustomObjectRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(CustomObjectRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase and keeps nothing of its own, so the type adds
        /// no state beyond the base class.
        /// </summary>
        public CustomObjectRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        public void Delete(CustomObject customObject)
        {
            throw new NotImplementedException();
        }

        public List<CustomObject> GetByName(string name)
        {
            throw new NotImplementedException();
        }

        public void Insert(CustomObject customObject)
        {
            throw new NotImplementedException();
        }
    }
}
