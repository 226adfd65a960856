/*
 * Keeps an in-memory history of version entries, loaded once from the version repository and
 * ordered newest change first. Inserts, updates and deletes go through write units of work after
 * the entry is checked against that history. Insert and Delete also change the cached list, Update
 * does not, and Reset drops the cache so the next read reloads from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Version;
using valreza.Learning.Domain.Entities.Version;

namespace valreza.Learning.Core.Services.Version
{
	/// <summary>
	/// Provides logic for version control.
	/// </summary>
	public class VersionService : ServiceBase.ServiceBase, IVersionService
	{
		/// <summary>
		/// Null until History is first read, and again after Reset.
		/// </summary>
		private List<VersionEntry> _history = null;

		private static readonly ILog _log = LogManager.GetLogger(typeof(VersionService));

		public List<VersionEntry> History
		{
			get
			{
				if (_history == null)
				{
					_history = GetVersions().OrderByDescending(x => x.LastChangeOn).ToList();
				}
				// Returns a copy so callers cannot alter the cache. Insert and Delete edit
				// _history directly, which works because their Contains check has just loaded it.
				return _history.ToList();
			}
		}

		public VersionEntry ActualVersion
		{
			get
			{ 
                if (this.History.Count == 0)
					return null;
				// The current version is the one with the highest Version value, not the most
				// recent LastChangeOn.
				var history = History.OrderBy(x => x.Version).ToList();
				var versionEntry = history.LastOrDefault();
				return versionEntry;
			}
		}

		private List<VersionEntry> GetVersions()
		{
			try
			{
				using (var unitOfWork = CreateUnitOfWork())
				{
					var repository = RepositoryFactory.Get<IVersionRepository>(unitOfWork);

					var versions = repository.GetVersions();

					unitOfWork.Commit();

					return versions;
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		public void Insert(VersionEntry versionEntry)
		{
			if (versionEntry == null)
				throw new ArgumentNullException("versionEntry");

			try
			{
				// Contains relies on VersionEntry's equality. The entry is put at the front of the
				// cache before the database write, so if the write throws it stays cached until
				// Reset.
				if (History.Contains(versionEntry))
					throw new ArgumentException("Version bereits vorhanden", "versionEntry");
				_history.Insert(0, versionEntry);
				using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.Write))
				{
					var repository = RepositoryFactory.Get<IVersionRepository>(unitOfWork);
					repository.InsertVersion(versionEntry);

					unitOfWork.Commit();
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		public void Update(VersionEntry versionEntry)
		{
			if (versionEntry == null)
				throw new ArgumentNullException("versionEntry");

			try
			{
				if (!History.Contains(versionEntry))
					throw new ArgumentException("Version nicht vorhanden", "versionEntry");
				using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.Write))
				{
					var repository = RepositoryFactory.Get<IVersionRepository>(unitOfWork);
					repository.UpdateVersion(versionEntry);

					unitOfWork.Commit();
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		public void Delete(VersionEntry versionEntry)
		{
			if (versionEntry == null)
				throw new ArgumentNullException("versionEntry");
			try
			{
				if (!History.Contains(versionEntry))
					throw new ArgumentException("Version nicht vorhanden", "versionEntry");
				_history.Remove(versionEntry);
				using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.Write))
				{
					var repository = RepositoryFactory.Get<IVersionRepository>(unitOfWork);
					repository.DeleteVersion(versionEntry);

					unitOfWork.Commit();
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}

		public void CheckForEmptyDatabase()
		{
			using (var unitOfWork = CreateUnitOfWork(AF.Data.UnitOfWork.UnitOfWorkType.ReadOnly))
			{
				var repository = RepositoryFactory.Get<IVersionRepository>(unitOfWork);
				// The repository decides what to do about an empty database; exceptions here are
				// not logged by this service.
				repository.CheckForEmptyDatabase();

				unitOfWork.Commit();
			}
		}

		public void Reset()
		{
			_history = null;
		}
	}
}
