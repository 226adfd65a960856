/*
 * Exposes fingerprints, trained line items, supplier statistics, attached formats, value lists,
 * users and permissions as service operations, each a thin wrapper around one repository call.
 * Every operation opens a timing scope from _autoStopwatchFactory, then a unit of work from
 * CreateUnitOfWork. It resolves its repository from RepositoryFactory with that unit of work and
 * calls Commit only after the repository work and any encoding have succeeded. Complex arguments
 * and results cross the boundary as byte arrays: inputs are turned back into entities with
 * PayloadHelper.CompressedBytesToObject and a cast, and outputs are packed with
 * PayloadHelper.ObjectToCompressedBytes. Any exception is passed to HandleException and then
 * rethrown.
 */
using System;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.Workflow.Core.Util;
using valreza.Learning.Data.IRepositories.Authentication;


namespace valreza.Workflow.Admin.WebConnection
{
    /// <summary>
	/// This is the service of the complete package.
	/// </summary>
    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        #region IWebConnectionService Member

        #region Read Methods

        /// <summary>
        /// Returns the fingerprints the repository holds for supplierId, compressed with
        /// GetCompressionType(), so the caller must decompress with that same compression type. The
        /// using blocks nest, so the unit of work is disposed before the stopwatch scope ends, and
        /// the timing covers the query, the encoding, the Commit and the disposal.
        /// </summary>
        public byte[] GetSupplierFingerprintsForSupplier(int supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                        var result = rep.GetSupplierFingerprintsForSupplier(supplierId);

                        // Encoding happens before Commit, so a result that cannot be compressed
                        // throws while the unit of work is still uncommitted, and Commit is never
                        // reached.
                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                // A bare throw rethrows the same exception with its original stack trace after
                // HandleException has seen it. Every method below ends with this same catch.
                throw;
            }
        }

        /// <summary>
        /// Follows the same read, encode and commit sequence as the fingerprint query above, but
        /// asks the same IFingerprintRepository for the variant fingerprint ids of supplierId.
        /// </summary>
        public byte[] GetVariantFingerprintIds(int supplierId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IFingerprintRepository>(uow);
                        var result = rep.GetVariantFingerprintIds(supplierId);

                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every trained line item stored for fingerprintId and returns them as one
        /// compressed payload, so the whole list is encoded in memory before anything is returned.
        /// </summary>
        public byte[] GetAllTrainedLineItemsForFingerprint(int fingerprintId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        var result = rep.GetAllTrainedLineItemsForFingerprint(fingerprintId);

                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Clears the trained state through IDocumentRepository.SetTrainedStateToFalse for the
        /// given supplier number, client and document input type. The profile is loaded first
        /// because the repository takes the profile entity rather than profileId.
        /// </summary>
        public void UpdateTrainedBySupplierNumber(string supplierNumber, int clientId, int profileId, DocumentInputType documentInputType)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var profileSrv = ServiceFactory.Get<IProfileService>(uow);
                        // The profile service is given the same uow as the document repository
                        // below, and both calls run before the single Commit.
                        var profile = profileSrv.GetById(profileId);

                        // Do update and set supplier profile to trained

                        var rep = RepositoryFactory.Get<IDocumentRepository>(uow);
                        rep.SetTrainedStateToFalse(supplierNumber, clientId, profile, documentInputType);
                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Stores a supplier monitor result sent as a compressed StatisticMonitorResult. Unlike the
        /// other write methods, it decodes the payload before the unit of work is opened, so a
        /// payload that fails to decompress or cast throws before any unit of work is created.
        /// </summary>
        public void UpdateSupplierMonitorResult(byte[] supplierMonitorResult)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    // The direct cast throws InvalidCastException if the payload holds another
                    // type. The payload must be compressed with the type GetCompressionType()
                    // returns on this side.
                    var smr = (StatisticMonitorResult) PayloadHelper.CompressedBytesToObject(supplierMonitorResult, GetCompressionType());
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<ISupplierStatisticRepository>(uow);
                        rep.UpdateSupplierMonitorResult(smr);
                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the count as a plain int with no payload encoding. The value is read before
        /// Commit and is returned only if Commit does not throw.
        /// </summary>
        public int GetCountOfTrainedLineItemsForFingerprintAndFile(int fingerprintId, int fileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        var result = rep.GetCountOfTrainedLineItemsForFingerprintAndFile(fingerprintId, fileId);
                        uow.Commit();

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Passes archiveId straight to IStatisticRepository.SetLastRecognizedForTrainingOn and
        /// commits. Nothing is returned, so a caller learns of failure only through the rethrown
        /// exception.
        /// </summary>
        public void SetLastRecognizedForTrainingOn(string archiveId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IStatisticRepository>(uow);
                        rep.SetLastRecognizedForTrainingOn(archiveId);
                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the attached formats that IAttachedFormatRepository.GetFormats selects for
        /// lastChangeOn, compressed with GetCompressionType().
        /// </summary>
        public byte[] GetAttachedFormats(DateTime lastChangeOn)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IAttachedFormatRepository>(uow);
                        var result = rep.GetFormats(lastChangeOn);

                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the profile id that IProfileRepository finds for archiveId as a plain int, with
        /// no payload encoding.
        /// </summary>
        public int GetProfileIdByArchiveId(string archiveId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IProfileRepository>(uow);
                        var result = rep.GetProfileIdByArchiveId(archiveId);
                        uow.Commit();

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Resolves an archive to a customer supplier number in two steps. IDocumentRepository maps
        /// archiveId to a supplier id, then ISupplierRepository loads that supplier, and its
        /// CustomerSupplierNumber is returned.
        /// </summary>
        public string GetCustomerSupplierNumberForArchiveId(string archiveId, int profileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<ISupplierRepository>(uow);
                        int supplierId = RepositoryFactory.Get<IDocumentRepository>(uow).GetSupplierIdByArchiveId(archiveId);
                        // A supplier id of zero or below skips the second lookup and yields null,
                        // and the null-conditional also yields null when GetSupplier returns null.
                        // For example, an archive mapped to id 0 returns null without calling
                        // GetSupplier, while id 42 returns supplier 42's CustomerSupplierNumber.
                        var result = supplierId > 0 ? rep.GetSupplier(supplierId)?.CustomerSupplierNumber : null;
                        uow.Commit();

                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads a monitor result by external number, client, address type and profile, and returns
        /// it compressed with GetCompressionType(). It is the read side of
        /// UpdateSupplierMonitorResult and uses the same ISupplierStatisticRepository.
        /// </summary>
        public byte[] GetSupplierMonitorResultByNumber(string externalNumber, int clientId, AddressType addressType, int profileId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<ISupplierStatisticRepository>(uow);
                        var result = rep.GetSupplierMonitorResult(externalNumber, clientId, addressType, profileId);

                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the trained line items for one fingerprint and one table as a single compressed
        /// payload, with the grouping by set done by the repository.
        /// </summary>
        public byte[] GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(int fingerprintId, int tableId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        var result = rep.GetAllTrainedLineItemsForFingerprintAndTableGroupedBySet(fingerprintId, tableId);

                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion

        #region Write Methods

        /// <summary>
        /// Inserts a TrainedLineItemSet decoded from the payload and returns its Id. The Id is read
        /// from the decoded instance after InsertTrainedLineItemSet, so the caller gets whatever
        /// that call left in data.Id.
        /// </summary>
        public int InsertTrainedLineItemSet(byte[] trainedLineItemSet)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItemSet)PayloadHelper.CompressedBytesToObject(trainedLineItemSet, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                        rep.InsertTrainedLineItemSet(data);

                        uow.Commit();
                        // The return follows Commit, so an Id is handed back only once the insert
                        // has been committed without an exception.
                        return data.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the set described by the payload. The whole decoded TrainedLineItemSet is passed
        /// to the repository, not just an id.
        /// </summary>
        public void DeleteTrainedLineItemSet(byte[] trainedLineItemSet)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItemSet)PayloadHelper.CompressedBytesToObject(trainedLineItemSet, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                        rep.DeleteTrainedLineItemSet(data);

                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a TrainedLineItemSet from its compressed form. The set must be encoded with the
        /// same compression type that GetCompressionType() returns here.
        /// </summary>
        public void UpdateTrainedLineItemSet(byte[] trainedLineItemSet)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItemSet)PayloadHelper.CompressedBytesToObject(trainedLineItemSet, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                        rep.UpdateTrainedLineItemSet(data);

                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts one TrainedLineItem, passes isProposal to the repository unchanged, and returns
        /// data.Id read after Commit.
        /// </summary>
        public int InsertTrainedLineItemData(byte[] trainedLineItem, bool isProposal)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItem)PayloadHelper.CompressedBytesToObject(trainedLineItem, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        rep.InsertTrainedLineItemData(data, isProposal);
                        uow.Commit();
                        return data.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Update counterpart of InsertTrainedLineItemData, again passing isProposal through
        /// unchanged.
        /// </summary>
        public void UpdateTrainedLineItemData(byte[] trainedLineItem, bool isProposal)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItem)PayloadHelper.CompressedBytesToObject(trainedLineItem, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);
                        rep.UpdateTrainedLineItemData(data, isProposal);
                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a TrainedLineItemSetLineItemData through ITrainedLineItemSetRepository, the same
        /// repository that handles the sets, and returns the Id found on the decoded object after
        /// Commit.
        /// </summary>
        public int InsertTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItemSetLineItemData)PayloadHelper.CompressedBytesToObject(trainedLineItemSetLineItemData, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                        rep.InsertTrainedLineItemSetLineItemData(data);
                        uow.Commit();
                        return data.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates a TrainedLineItemSetLineItemData through the same set repository and returns
        /// nothing.
        /// </summary>
        public void UpdateTrainedLineItemSetLineItemData(byte[] trainedLineItemSetLineItemData)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (TrainedLineItemSetLineItemData)PayloadHelper.CompressedBytesToObject(trainedLineItemSetLineItemData, GetCompressionType());
                        var rep = RepositoryFactory.Get<ITrainedLineItemSetRepository>(uow);
                        rep.UpdateTrainedLineItemSetLineItemData(data);
                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion

        #region C2B Write Methods

        /// <summary>
        /// Deletes an attached format decoded from a FormatAttached payload, using the same
        /// IAttachedFormatRepository that GetAttachedFormats reads from.
        /// </summary>
        public void DeleteAttachedFormat(byte[] format)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (FormatAttached)PayloadHelper.CompressedBytesToObject(format, GetCompressionType());
                        var rep = RepositoryFactory.Get<IAttachedFormatRepository>(uow);
                        rep.DeleteFormat(data);

                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion

        #region Read Methods

        /// <summary>
        /// Returns whatever IValueListRepository.GetValueLists yields, unfiltered, in one payload
        /// compressed with GetCompressionType().
        /// </summary>
        public byte[] GetValueLists()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IValueListRepository>(uow);
                        var result = rep.GetValueLists();

                        // Convert result to compressed bytes to safe IO bandwith
                        var payload = PayloadHelper.ObjectToCompressedBytes(result, GetCompressionType());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion

        #region Write Methods

        /// <summary>
        /// Returns all users compressed with PayloadHelper.GetDefault() rather than
        /// GetCompressionType(), so the caller must decompress with the default type whatever
        /// compression type is configured.
        /// </summary>
        public byte[] GetAllUsers()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var rep = RepositoryFactory.Get<IUserLoginRepository>(uow);
                        var result = rep.GetAllUsers();

                        // Convert result to compressed bytes to safe IO bandwith
                        var payload = PayloadHelper.ObjectToCompressedBytes(result, PayloadHelper.GetDefault());

                        uow.Commit();

                        return payload;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts a Permissions object decoded with PayloadHelper.GetDefault(), so the caller must
        /// compress it with the default type, not with the one GetCompressionType() returns.
        /// </summary>
        public void InsertPermission(byte[] permission)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                    using (var uow = CreateUnitOfWork(UnitOfWorkType.ReadUncommitted))
                    {
                        var data = (Permissions)PayloadHelper.CompressedBytesToObject(permission, PayloadHelper.GetDefault());
                        var rep = RepositoryFactory.Get<IPermissionLoginRepository>(uow);
                        rep.InsertPermission(data);
                        uow.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        #endregion

        #endregion
    }
}
