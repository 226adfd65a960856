/*
 * Wraps the Rechnung repository so that each call runs in its own unit of work, which is disposed
 * when the call returns. Insert and InsertOrUpdate commit their writes, while the two lookup
 * methods only read. Every method logs an exception and rethrows it.
 */
using System;
using Bookkeepers.Domain;
using Bookkeepers.Repositories;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data.UnitOfWork;
using Ninject;

namespace Bookkeepers.Services
{
	public class RechnungRecordService : ServiceBase,IRechnungRecordService
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(RechnungRecordService));
		public void Insert( RechnungItem record)
		{
			try
			{
				using (var unitOfWork = this.CreateUnitOfWork())
				{
					var repository = RepositoryFactory.Get<IRechnungRecordRepository>(unitOfWork);
					repository.Insert(record);
					unitOfWork.Commit();
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}

		}
		public int GetClientId(string mandant)
		{
			try
			{
				using (var unitOfWork = this.CreateUnitOfWork())
				{
					var repository = RepositoryFactory.Get<IRechnungRecordRepository>(unitOfWork);
					return repository.GetClientId(mandant);

				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}
		public string GetValrezaClientExternalNumber(int clientId)
		{
			try
			{
				using (var unitOfWork = this.CreateUnitOfWork())
				{
					var repository = RepositoryFactory.Get<IRechnungRecordRepository>(unitOfWork);
					return repository.GetValrezaClientExternalNumber(clientId);

				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}
		}
		/// <summary>
		/// Upserts by ReferenzNr: a row with the same ReferenzNr is updated, otherwise a new row is
		/// inserted. A record with an empty ReferenzNr writes nothing, though the commit still
		/// runs.
		/// </summary>
		public void InsertOrUpdate(RechnungItem record)
		{
			try
			{
				using (var unitOfWork = this.CreateUnitOfWork())
				{
					var repository = RepositoryFactory.Get<IRechnungRecordRepository>(unitOfWork);
					if (!string.IsNullOrEmpty(record.ReferenzNr))
					{
						var existing = repository.GetByArchiveId(record.ReferenzNr);
						if (existing!=null)
						{
							// Copying the existing Id lets Update's WHERE id clause target that
							// row.
							record.Id = existing.Id;
							repository.Update(record);
						}
						else
						{
							repository.Insert(record);
						}
					}

					unitOfWork.Commit();
				}
			}
			catch (Exception e)
			{
				_log.Error(e);
				throw;
			}

		}
	}
}
