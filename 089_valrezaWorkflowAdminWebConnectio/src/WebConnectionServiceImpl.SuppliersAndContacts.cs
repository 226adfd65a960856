/*
 * Exposes repository and service lookups, plus two insert operations, as web-facing calls that
 * each run inside a timing scope, usually a unit of work, and a catch block that hands the
 * exception to HandleException before rethrowing it. Entity results are turned into compressed
 * byte arrays by PayloadHelper.ObjectToCompressedBytes using GetCompressionType, so a caller has
 * to decompress them with the same compression type. Plain values such as flags, strings, id lists
 * and tuples are returned directly. Several lookups return null instead of a payload when nothing
 * is found. CreateDatabaseSearchCacheForWeb also keeps the bytes it builds in the shared
 * _databaseSearchCacheForWebCacheContainer, keyed by client and value list.
 */
namespace valreza.Workflow.Admin.WebConnection
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using valreza.AF.Data.NHibernate;
	using valreza.AF.Data.UnitOfWork;
	using valreza.CaptureThis.Common.Addresses;
	using valreza.CaptureThis.Common.Doctypes;
	using valreza.CaptureThis.Common.Tools;
	using valreza.CaptureThis.Common.Validation;
	using valreza.Learning.Core.IServices;
	using valreza.Learning.Core.IServices.Addresses;
	using valreza.Learning.Core.ServiceBase;
	using valreza.Learning.Core.Services;
	using valreza.Learning.Data.Cache;
	using valreza.Learning.Data.IRepositories;
	using valreza.Learning.Data.IRepositories.Addresses;
	using valreza.Learning.Data.IRepositories.CaptureIntelligence;
	using valreza.Learning.Data.IRepositories.LineItems;
	using valreza.Learning.Data.IRepositories.Lookup;
	using valreza.Learning.Data.Repositories.Addresses;
	using valreza.Learning.Domain.Entities;
	using valreza.Learning.Domain.Entities.Addresses;
	using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
	using valreza.Learning.Domain.Entities.CI;
	using valreza.Learning.Domain.Entities.Lookup;
	using valreza.Learning.Domain.Entities.Profiles;
	using valreza.Learning.Domain.Entities.QA;
	using valreza.Learning.Domain.Entities.Recognition;
	using valreza.Learning.Domain.Entities.Recognition.LineItems;
	using valreza.Learning.Domain.Entities.Suppliers;
	using valreza.Learning.Domain.ValueObjects;
	using valreza.Learning.Domain.ValueObjects.Addresses;
	using valreza.Learning.Domain.ValueObjects.Support;
	using valreza.Learning.Domain.ValueObjects.ValueLists;
	using valreza.Workflow.Core.Util;

	public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
	{
		#region ////////////////////////////////////////////////////// METHODS

		#region ////////////////////////////////////////////////////// CustomSettings

		/// <summary>
		/// Loads the custom settings that have no archive id set and copies each one's
		/// ValidityContainer into CiDbContentContainerForWeb before serializing, so the payload
		/// carries that container under the web-facing property.
		/// </summary>
		public byte[] GetCustomSettingsWithoutArchiveIdSet()
		{
			// Every method here uses the same pattern: HandleException runs first, then the bare
			// throw rethrows the original exception with its stack trace, so the caller always
			// sees the failure and never gets a default value.
			try
			{
				// The stopwatch scope is disposed only after serialization and commit have
				// finished, so the timing covers the whole call.
				using (_autoStopwatchFactory.Create("-"))
				{
					// Serialization and the property copy both happen before Commit and before the
					// unit of work is disposed, so the entities are still attached to an open unit
					// of work while they are read.
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<ICiRepository>(uow);
						var result = repository.GetCustomSettingsWithoutArchiveIdSet();

						foreach (CustomSetting customSetting in result)
						{
							// This sets a property on each loaded entity, so the serialized
							// objects hold the ValidityContainer value under both properties.
							customSetting.CiDbContentContainerForWeb = customSetting.ValidityContainer;
						}

						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// RegexList

		/// <summary>
		/// Passes both arguments to the regex list repository and returns its flag unchanged, with
		/// no serialization.
		/// </summary>
		public bool LastChangeOnChangedForRegexList(DateTime lastChangeOn, int regexListId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IRegexListRepository>(uow);
						var result = repository.LastChangeOnChangedForRegexList(lastChangeOn, regexListId);

						uow.Commit();

						return result;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// Document

		/// <summary>
		/// The document is looked up by its string id and serialized as is; this method has no null
		/// check, unlike GetQaLevel.
		/// </summary>
		public byte[] GetDocumentById(string docId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IDocumentRepository>(uow);
						var result = repository.GetById(docId);
						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// Field

		/// <summary>
		/// Looks up the QA level for a field, profile and supplier combination and serializes it
		/// only when one is found.
		/// </summary>
		public byte[] GetQaLevel(int fieldId, int profileId, int supplierId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IFieldRepository>(uow);
						var result = repository.GetQALevel(fieldId, profileId, supplierId);

						// When the repository returns null, result2 stays null, so the caller
						// receives null rather than a compressed empty payload and has to check
						// for it.
						byte[] result2 = null;
						if (result != null)
						{
							result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());
						}

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// LineItemType

		/// <summary>
		/// Returns every line item type for the given table as one compressed payload.
		/// </summary>
		public byte[] GetLineItemTypesByTableId(int tableId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<ILineItemTypeRepository>(uow);
						var result = repository.GetLineItemTypesByTableId(tableId);
						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// Statistics

		/// <summary>
		/// Returns the repository's tuple list directly, so it travels uncompressed, unlike the
		/// byte[] methods.
		/// </summary>
		public List<Tuple<string, int>> GetSuppliersWorkingInRecognition()
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IStatisticRepository>(uow);
						var result = repository.GetSuppliersWorkingInRecognition();

						uow.Commit();

						return result;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// lastCheck is passed through unchanged to the statistic repository; the tuples are
		/// returned uncompressed.
		/// </summary>
		public List<Tuple<int, DateTime, int>> GetChangedSupplier(DateTime lastCheck)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IStatisticRepository>(uow);
						var result = repository.GetChangedSupplier(lastCheck);

						uow.Commit();

						return result;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// Loads the profile first, then passes the profile entity, not its id, to the supplier
		/// statistic repository together with the client ids, address type and count.
		/// </summary>
		public byte[] GetSuppliersForQsMonitorByCache(
			int profileId,
			List<int> clientIds,
			AddressType addressType,
			int count)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						// The profile service gets the same unit of work as the repository, so
						// both reads share it.
						var profile = ServiceFactory.Get<IProfileService>(uow).GetById(profileId);
						var repository = RepositoryFactory.Get<ISupplierStatisticRepository>(uow);
						var result = repository.GetSuppliersForQsMonitorByCache(profile, clientIds, addressType, count);
						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		#endregion

		#region ////////////////////////////////////////////////////// Fields

		/// <summary>
		/// Returns the field ids for one line item type as a plain list.
		/// </summary>
		public List<int> GetFieldIdsByLineItemTypeId(int lineItemTypeId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IFieldRepository>(uow);
						var result = repository.GetFieldIdsByLineItemTypeId(lineItemTypeId);

						uow.Commit();

						return result;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// Returns all field names as a plain list straight from the field repository.
		/// </summary>
		public List<string> GetAllFieldNames()
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IFieldRepository>(uow);
						var result = repository.GetAllFieldNames();

						uow.Commit();

						return result;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		#endregion

		#region ////////////////////////////////////////////////////// InsertField

		/// <summary>
		/// Deserializes the Field from the compressed payload, inserts it, commits, and returns the
		/// Id read from that same object after InsertField, so the value is whatever the repository
		/// left on it.
		/// </summary>
		public int InsertField(byte[] field)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						// The payload has to have been produced with the same compression type
						// GetCompressionType returns here; the cast fails if the payload does not
						// hold a Field.
						var field2 = (Field)PayloadHelper.CompressedBytesToObject(field, GetCompressionType(), false);
						var repository = RepositoryFactory.Get<IFieldRepository>(uow);
						repository.InsertField(field2);

						uow.Commit();

						return field2.Id;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// InsertFieldTypeRelation

		/// <summary>
		/// Adds a relation between a field and a field type through the field repository and
		/// commits; nothing is returned.
		/// </summary>
		public void InsertFieldTypeRelation(int fieldId, int fieldTypeId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IFieldRepository>(uow);
						repository.InsertFieldTypeRelation(fieldId, fieldTypeId);

						uow.Commit();
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// AddressMapping

		/// <summary>
		/// Commit runs before the null check, so the unit of work is committed on both paths, and a
		/// missing mapping gives null instead of a payload.
		/// </summary>
		public byte[] GetAddressMapping(int addressConfigId, string externalNumber)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IAddressRepository>(uow);
						var result = repository.GetAddressMapping(addressConfigId, externalNumber);
						uow.Commit();

						if (result == null)
						{
							return null;
						}

						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// Supplier

		/// <summary>
		/// No unit of work is created here; the supplier service is taken from ServiceFactory
		/// without one and called with true.
		/// </summary>
		public byte[] GetAllSuppliers()
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					var service = ServiceFactory.Get<ISupplierService>();
					var result = service.GetSuppliers(true);
					var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

					return result2;
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// Same pattern as GetAllSuppliers but for a single supplier id; the result is serialized
		/// without a null check.
		/// </summary>
		public byte[] GetSupplier(int supplierId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					var service = ServiceFactory.Get<ISupplierService>();
					var result = service.GetSupplier(supplierId, true);
					var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

					return result2;
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// GetSenderName

		/// <summary>
		/// Returns the sender name string from the statistic repository directly, for the given
		/// external number, client, input type and profile.
		/// </summary>
		public string GetSenderName(string externalNumber, int clientId, DocumentInputType documentInputType, int profileId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IStatisticRepository>(uow);
						var result = repository.GetSenderName(externalNumber, clientId, documentInputType, profileId);

						uow.Commit();

						return result;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// LookupRule

		/// <summary>
		/// This is the only method here that uses an NHibernate unit of work through
		/// CreateNHUnitOfWork, together with the NH lookup rule repository.
		/// </summary>
		public byte[] GetLookupRuleById(int id)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateNHUnitOfWork())
					{
						var repository = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);
						// The variable holds the loaded lookup rule, which is serialized unchecked
						// even if GetById returns null.
						var supplier = repository.GetById(id);
						var result2 = PayloadHelper.ObjectToCompressedBytes(supplier, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// Address

		/// <summary>
		/// Loads an address by id and serializes it without a null check.
		/// </summary>
		public byte[] GetAddressById(int id)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var repository = RepositoryFactory.Get<IAddressRepository>(uow);
						var supplier = repository.GetById(id);
						var result2 = PayloadHelper.ObjectToCompressedBytes(supplier, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// AddressMapping

		/// <summary>
		/// Uses the GetAddressMapping overload that also takes clientId; a missing mapping returns
		/// null straight out of the using block, before the Commit call further down.
		/// </summary>
		public byte[] GetAddressMappingByNumber(int clientId, int addressConfigId, string externalNumber)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var result = RepositoryFactory.Get<IAddressRepository>(uow)
							.GetAddressMapping(clientId, addressConfigId, externalNumber);

						if (result == null)
						{
							return null;
						}

						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						uow.Commit();

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#region ////////////////////////////////////////////////////// Contact

		/// <summary>
		/// The address config for client, profile and type is loaded first, and its Data is what
		/// ContactExists searches with.
		/// </summary>
		public bool ContactExists(int clientId, string supplierNumber, int profileId, AddressType addressType)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var service = ServiceFactory.Get<IContactService>(uow);
						var addressServiceForWfWeb = ServiceFactory.Get<IAddressService>(uow);
						var addressConfig = addressServiceForWfWeb.GetAddressConfig(clientId, profileId, addressType);
						// Commit happens before ContactExists runs, but the unit of work is not
						// disposed until the using block ends, so the contact service still runs
						// inside it.
						uow.Commit();

						return service.ContactExists(clientId, addressType, profileId, addressConfig.Data, supplierNumber);
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// GetContact runs before Commit, and serialization happens after Commit but still inside
		/// the unit of work.
		/// </summary>
		public byte[] GetContactContainer(
			int clientId,
			string supplierNumber,
			int profileId,
			AddressType addressType)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var service = ServiceFactory.Get<IContactService>(uow);
						var addressServiceForWfWeb = ServiceFactory.Get<IAddressService>(uow);
						var addressConfig = addressServiceForWfWeb.GetAddressConfig(clientId, profileId, addressType);
						var result = service.GetContact(clientId, addressType, profileId, addressConfig.Data, supplierNumber);
						uow.Commit();

						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// Looks up contacts matching the number, name, street, zip and city filters against the
		/// address config Data for the client, profile and address type.
		/// </summary>
		public byte[] GetContacts(
			int clientId,
			string supplierNumber,
			string supplierName,
			string supplierStreet,
			string supplierZip,
			string supplierCity,
			AddressType addressType,
			int profileId)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadOnly))
					{
						var service = ServiceFactory.Get<IContactService>(uow);
						var addressServiceForWfWeb = ServiceFactory.Get<IAddressService>(uow);

						var addressConfig = addressServiceForWfWeb.GetAddressConfig(clientId, profileId, addressType);
						// The contact service takes addressType before profileId, the reverse of
						// this method's own parameter order, so the arguments have to stay in this
						// order.
						var result = service.GetContacts(
							clientId,
							addressType,
							profileId,
							addressConfig.Data,
							supplierNumber,
							supplierName,
							supplierStreet,
							supplierZip,
							supplierCity);
						uow.Commit();

						var result2 = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

						return result2;
					}
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		#endregion

		#region ////////////////////////////////////////////////////// MISC

		public Dictionary<string, string> GetSupplierNames(
			List<string> supplierNumbers,
			List<int> clientIds,
			int profileId,
			AddressType addressType)
		{
			try
			{
				using (_autoStopwatchFactory.Create("-"))
				{
					var result = new Dictionary<string, string>();
					return result;
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}

		/// <summary>
		/// Builds a compressed DatabaseSearchCacheForWeb for one value list and client, and returns
		/// the cached bytes when the same pair was built before.
		/// </summary>
		public byte[] CreateDatabaseSearchCacheForWeb(int valueListId, int clientId)
		{
			try
			{
				// The stopwatch label includes both ids, so timings for different value lists and
				// clients can be told apart.
				using (_autoStopwatchFactory.Create(string.Format("ValueList: {0} ClientId: {1}", valueListId, clientId)))
				{
					// The cache key combines client and value list, so the same value list
					// requested by two clients is built and cached twice.
					var key = new ValueListClientKeyPair(clientId, valueListId);

					// A null from TryGet means a cache miss; on a hit the same stored byte array
					// is returned to every caller and no service call is made.
					var valueFromCache = _databaseSearchCacheForWebCacheContainer.TryGet(key);
					if (valueFromCache != null)
					{
						return valueFromCache;
					}

					var valuesListService = ServiceFactory.Get<IValueListService>();
					// The full search cache comes from the value list service; only selected
					// summary properties are copied onto the web object below.
					var databaseSearchCache = valuesListService.CreateDatabaseSearchCache(valueListId, false);
					var databaseSearchCacheForWeb = new DatabaseSearchCacheForWeb();
					databaseSearchCacheForWeb.ValueListId = valueListId;
					databaseSearchCacheForWeb.AreAllValuesBooleanLike = databaseSearchCache.AreAllValuesBooleanLike;
					// ClientIds holds just the requesting client, and RowCount below is computed
					// for that list, so the counts cover this client only.
					databaseSearchCacheForWeb.ClientIds = new List<int> { clientId };
					databaseSearchCacheForWeb.ColumnDisplaySettings = databaseSearchCache.ColumnDisplaySettings;
					databaseSearchCacheForWeb.DateOfCache = databaseSearchCache.DateOfCache;
					databaseSearchCacheForWeb.DbCheckCoolDownInSeconds = databaseSearchCache.DbCheckCoolDownInSeconds;
					databaseSearchCacheForWeb.InternalNameOfValueList = databaseSearchCache.InternalNameOfValueList;
					databaseSearchCacheForWeb.KeyColumnName = databaseSearchCache.KeyColumnName;
					databaseSearchCacheForWeb.LastChangeOn = databaseSearchCache.LastChangeOn;
					// Takes the largest MaxColumnWidth across all column display settings, e.g.
					// widths 10, 25 and 8 give 25; with no settings, DefaultIfEmpty makes Max
					// return the element type's default instead of throwing on an empty sequence.
					databaseSearchCacheForWeb.MaxColumnWidth = databaseSearchCache.ColumnDisplaySettings.Values.Select(c => c.MaxColumnWidth).DefaultIfEmpty().Max();
					databaseSearchCacheForWeb.NumberOfValues = databaseSearchCache.RowCount(databaseSearchCacheForWeb.ClientIds);
					// RowCount and NumberOfValues always hold the same number, copied from the
					// client-filtered count.
					databaseSearchCacheForWeb.RowCount = databaseSearchCacheForWeb.NumberOfValues;
					databaseSearchCacheForWeb.AllowNonListValues = databaseSearchCache.AllowNonListValues;

					// The compressed bytes, not the object, are what gets cached, so a later hit
					// skips both the service call and serialization.
					var arrayOfContainers = PayloadHelper.ObjectToCompressedBytes(databaseSearchCacheForWeb, GetCompressionType());

					// The entry is stored under the client and value list key checked above, so
					// the next call with the same pair returns these bytes from the cache.
					_databaseSearchCacheForWebCacheContainer.Add(key, arrayOfContainers);

					return arrayOfContainers;
				}
			}
			catch (Exception e)
			{
				HandleException(e);
				throw;
			}
		}
		#endregion

		#endregion
	}
}
