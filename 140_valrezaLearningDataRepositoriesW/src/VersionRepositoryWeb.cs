/*
 * Implements IVersionRepository in the web data layer on top of RepositoryBase with the given unit
 * of work. Each of its five version operations throws NotImplementedException, from the
 * empty-database check to reading, inserting, updating and deleting VersionEntry records. As a
 * result, no version data can be read or written through this type.
 */
using System.Collections.Generic;
using System;
using System.Data.SqlClient;
using valreza.AF.Common.Logging;
using valreza.Learning.Data.IRepositories.Version;
using valreza.Learning.Domain.Entities.Version;

namespace valreza.Learning.Data.Repositories.Web
    {
    public partial class VersionRepositoryWeb : RepositoryBase, IVersionRepository
        {
        /// <summary>
        /// Passes the unit of work to RepositoryBase; there is no further setup.
        /// </summary>
        public VersionRepositoryWeb(valreza.AF.Data.UnitOfWork.IUnitOfWork unitOfWork)
            : base(unitOfWork)
            { }

        private static readonly ILog _log = LogManager.GetLogger(typeof(VersionRepositoryWeb));

        public void CheckForEmptyDatabase()
        {
            throw new NotImplementedException();
        }

        public void DeleteVersion(VersionEntry versionEntry)
        {
            throw new NotImplementedException();
        }

        public List<VersionEntry> GetVersions()
        {
            throw new NotImplementedException();
        }

        public void InsertVersion(VersionEntry versionEntry)
        {
            throw new NotImplementedException();
        }

        public void UpdateVersion(VersionEntry versionEntry)
        {
            throw new NotImplementedException();
        }
        }
    }
