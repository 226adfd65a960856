/*
 * Reads and updates the statistic monitor results kept for suppliers, and works out whether each
 * one is visible. Every public method opens its own unit of work, gets the statistic repository or
 * other services through it, and commits before it returns. A result is hidden when its supplier
 * is missing, deleted or belongs to a sender group, and shown otherwise. The update and insert
 * paths recompute this flag before they write. GetSupplierFromArchiveId goes from a document to
 * its supplier and then to that supplier's monitor result, and it can queue the result's creation
 * when none exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using valreza.AF.Data.UnitOfWork;

using valreza.AF.Common.Exceptionhandling.Exceptions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Learning.Domain.ValueObjects.Suppliers;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Translation;
using valreza.Translation.Service;

using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Exceptions;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Presentation.Forms;
using Ninject;
using Ninject.Parameters;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.Clients;

// ReSharper disable RedundantStringFormatCall

namespace valreza.Learning.Core.Services.Suppliers
{
    /// <summary>
    /// The service base supplies CreateUnitOfWork, RepositoryFactory and ServiceFactory. Nested
    /// calls such as GetSupplierMonitorResultBySupplierId open a separate unit of work rather than
    /// joining the caller's.
    /// </summary>
    public class SupplierStatisticService : ServiceBase.ServiceBase, ISupplierStatisticService
    {
        #region Fields

        /// <summary>
        /// One static logger is shared by all instances. It records warnings about missing monitor
        /// results and every caught exception.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SupplierStatisticService));

        #endregion

        /// <summary>
        /// Returns visible supplier monitor results for several address types, with count passed on
        /// to the repository.
        /// </summary>
        public List<StatisticMonitorResult> GetVisibleSuppliersWithoutQs(Profile profile, List<int> clientIds, List<AddressType> addressTypes, int count)
        {
            // A profile that is present but has an Id of zero or less is rejected the same way as
            // a null profile.
            if (profile is null || !(profile.Id > 0)) throw new ArgumentNullException(nameof(profile));
            if (clientIds != null)
            {
                // The list is copied so that adding the non-client id never changes the caller's
                // list. A null list stays null and goes to the repository unchanged.
                clientIds = clientIds.ToList();
                clientIds.Add(Client.NonClientId);
                // Distinct removes the duplicate that appears when the caller already passed the
                // non-client id, and any other repeats too. For example, [4, 4, NonClientId]
                // becomes [4, NonClientId].
                clientIds = clientIds.Distinct().ToList();
            }
            // This date is always null here.
            DateTime? statisticMonitorResultDate = null;
            using (var unitOfWork = CreateUnitOfWork())
            {
                var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);

				var result = statisticServiceRepository.GetActiveSuppliersForQsMonitorByCache(profile, clientIds,addressTypes, count, statisticMonitorResultDate);
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// The supplier must not be null, because its Id is read first. The write happens only when
        /// the visibility flag actually changed. Loading and writing use two separate units of
        /// work.
        /// </summary>
        public void UpdateVisibleInSupplierStatisticResult(Supplier supplier)
        {
            var result = GetSupplierMonitorResultBySupplierId(supplier.Id);
            if (SetVisibleInSupplierStatisticResult(supplier, result))
            {
                UpdateSupplierMonitorResultInternal(result);
            }
        }

        /// <summary>
        /// Returns true only when the flag was flipped, so callers can skip writing when nothing
        /// changed. For a result that is already hidden with a deleted supplier, nothing changes
        /// and false is returned.
        /// </summary>
        public bool SetVisibleInSupplierStatisticResult(Supplier supplier, StatisticMonitorResult statResult)
        {
            if (statResult is null) return false;
            if (supplier is null || supplier.Deleted || supplier.IsInSenderGroup)
            {
                if (statResult.Visible)
                {
                    statResult.Visible = false;
                    return true;
                }
            }
            else
            {
                if (statResult.Visible is false)
                {
                    statResult.Visible = true;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Writes the result as it is, without recomputing visibility. Callers that need the flag
        /// correct must set it first.
        /// </summary>
        private void UpdateSupplierMonitorResultInternal(StatisticMonitorResult statResult)
        {

            using (var unitOfWork = CreateUnitOfWork())
            {
                var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);
                statisticServiceRepository.UpdateSupplierMonitorResult(statResult);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Works like GetVisibleSuppliersWithoutQs, but for one address type. It has no Distinct
        /// step, so a caller list that already holds the non-client id passes it twice.
        /// </summary>
        public List<StatisticMonitorResult> GetSuppliersWithoutQs(Profile profile, List<int> clientIds, AddressType addressType, int count)
        {
            if (profile is null || !(profile.Id > 0)) throw new ArgumentNullException(nameof(profile));
            if (clientIds != null)
            {
                clientIds = clientIds.ToList();
				clientIds.Add(Client.NonClientId);
            }
			DateTime? statisticMonitorResultDate = null;
			using (var unitOfWork = CreateUnitOfWork())
			{
				var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);

				var result = statisticServiceRepository.GetSuppliersForQsMonitorByCache(profile, clientIds, addressType, count, statisticMonitorResultDate);
				unitOfWork.Commit();
				return result;
			}
		}
		
		
		/// <summary>
		/// Resolves a document's supplier, following a sender group to its parent, and returns that
		/// supplier's monitor result with the supplier attached. Errors meant for the user are
		/// shown in a message box, and null is returned. Any other failure is rethrown as
		/// NoActiveSupplierFound.
		/// </summary>
		public StatisticMonitorResult GetSupplierFromArchiveId(string archiveId, int profileId)
        {
            if (string.IsNullOrEmpty(archiveId)) throw new ArgumentNullException(nameof(archiveId));
            try
            {
                using (var unitOfWork = CreateUnitOfWork())
                {
                    var documentService = ServiceFactory.Get<IDocumentService>(unitOfWork);
                    Document doc = documentService.GetById(archiveId);

                    // A supplier id below 1 means the document has no supplier set. In that case
                    // the sender number is used as a fallback.
                    var supplierId = doc.SupplierId;

                    Supplier supplier = null;
                    var supplierService = ServiceFactory.Get<ISupplierService>(unitOfWork);

                    // The input type is worked out before any error message, because it decides
                    // which column the message names.
                    var inputType  = GetDocumentInputType(doc);

                    StatisticMonitorResult result;
                    if (supplierId < 1)
                    {
                        // The sender lookup needs both a non-blank sender number and a positive
                        // client id. Otherwise supplierId stays unset and the error below is
                        // raised.
                        if (!string.IsNullOrWhiteSpace(doc.SenderNumber) && doc.ClientId > 0)
                        {
                            supplier = supplierService.GetSupplier(doc.SenderNumber, doc.ClientId, AddressType.Sender);
                            if (supplier != null)
                            {
                                supplierId = supplier.Id;
                                // A deleted sender stops processing. The message is caught further
                                // down and shown to the user.
                                if (supplier.Deleted)
                                {
                                    throw new SimpleMessageException(
                                        "Sender " + supplier.FullName + " is deleted");
                                }
                            }
                        }
                        if (supplierId < 1)
                        {
                            var traService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

                            var resultMessage = traService.Translate(TranslationKeys.Absender_Dokument_nicht_gesetzt);
                            
                            var assignTextRaw = traService.Translate(TranslationKeys.Absender_erfassen_um_Dokument_trainieren);
                           
                            // Incoming documents point the user to the PersonalAccount field, and
                            // outgoing documents point to the CompanyOrganizationvalreZa3 field.
                            // The display name of that field is added to the message.
                            string objectName1 = inputType == DocumentInputType.Incoming ? "PersonalAccount" : inputType==  DocumentInputType.Outgoing ? "CompanyOrganizationvalreZa3" : "";
                            
                            if (!string.IsNullOrEmpty(objectName1))
                            {
                                // Periods in the translated text are replaced by spaces before the
                                // column hint is appended with the field's display name.
                                assignTextRaw=assignTextRaw.Replace(".", " ");
                                var text2 = traService.Translate(TranslationKeys.In_der_Spalte);
                                var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
                                var dname = fieldService.GetFieldByInternalName(objectName1).DisplayName;
                                assignTextRaw += string.Format(text2, dname);
                            }
                            resultMessage += Environment.NewLine + assignTextRaw;
                            // The full message is formatted with the document barcode as its
                            // argument.
                            var newMessage = string.Format(resultMessage, doc.Barcode);
                            throw new SimpleMessageException(newMessage);
                        }
                    }

					// The supplier is still null here when the document already carried a supplier
					// id. In that case it is loaded by that id, and a missing entity is raised as
					// EntityNotFoundException.
					if (supplier is null)
                    {
                        supplier = supplierService.GetSupplier(supplierId, true);
                        if (supplier is null)
                        {
                            throw new EntityNotFoundException(supplierId.ToString());
                        }
                    }
                           
					// When the supplier was found by sender number, its number and id are written
					// back to the document.
					if (!(doc.SupplierId == supplier.Id))
                    {
                        documentService.UpdateSenderNumber(doc.Id,supplier.CustomerSupplierNumber,supplier.Id);
                    }


                    // Monitor results are read for the parent of a sender group, so the member
                    // supplier is swapped for its parent.
                    if (supplier.IsInSenderGroup)
                    {
                        supplier = supplierService.GetSupplier(supplier.ParentSendergroupId, true);
                    }


                    result = GetSupplierMonitorResultBySupplierId(supplier.Id);
                    if (result != null) result.Supplier = supplier;
                    else
                    {
                        // Sollte eigentlich hier nicht mehr passieren wenn der mit früheren Versionen erstellt wurde
                        var message = string.Format("No StatisticMonitorResult for SupplierId:{0} / {1} and ClientId {2}",
                            supplier.Id, supplier.FullName, doc.ClientId);
                        _log.Warn(message);
                        DebugCTTools.WriteLine4Debug(message);

						// A client mismatch between supplier and document is only logged. It does
						// not change the flow.
						if (supplier.ClientId != doc.ClientId)
						{
						    message = string.Format("No StatisticMonitorResult for SupplierId:{0} / {1} and ClientId Supplier: {2} vs Doc: {3}",
                                supplier.Id, supplier.FullName, supplier.ClientId, doc.ClientId);
						    _log.Warn(message);
						}

                        // Creation is queued only when the document has a positive client id. The
                        // action type depends on whether the supplier is itself a sender group.
                        if (doc.ClientId > 0)
                        {
                            message = string.Format("Create StatisticMonitorResult for SupplierId:{0} / {1} and ClientId {2}",
                            supplier.Id, supplier.FullName, doc.ClientId);
                            _log.Warn(message);
                            DebugCTTools.WriteLine4Debug(message);
                            var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                            var actionType = supplier.IsSenderGroup ? ActionType.EarlyUnloadTrainingForSenderGroup : ActionType.EarlyUnloadTraining;
                            statisticService.InsertStatisticServiceQueueForEarlyTraining(supplier.CustomerSupplierNumber,
                                        doc.ClientId, profileId, actionType);

                            // Whatever the re-read returns, including null, becomes the result.
                            result = GetSupplierMonitorResultBySupplierId(supplier.Id);
                            
						}
						else
						{
                            // Without a client id nothing is queued, and null is returned after
                            // logging.
                            message = string.Format("Can not Create StatisticMonitorResult for SupplierId:{0} / {1} and ClientId {2}",
                                supplier.Id, supplier.FullName, doc.ClientId);
                            _log.Warn(message);
                            DebugCTTools.WriteLine4Debug(message);
                        }
                    }


                    unitOfWork.Commit();
                    return result;
                }
            }
            catch (SimpleMessageException e)
            {
                // The error is shown with a translated title, logged, and then execution falls
                // through to return null.
                var err = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Fehler);
                MessageBoxAdapter.Show(e.Message, err, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                _log.Error(e);
            }
            catch (Exception ex)
            {
                // Every other exception, including EntityNotFoundException, is logged and wrapped
                // with the archive id.
                _log.Error(ex);
                var message = string.Format("Get Supplier from ArchiveID: '{0}'", archiveId);
                throw new NoActiveSupplierFound(message, ex);
            }
            return null;
        }

        /// <summary>
        /// Turns the document's text field into an enum value. It never returns Unknown: anything
        /// unrecognised is logged and treated as Incoming.
        /// </summary>
        private static DocumentInputType GetDocumentInputType(Document document)
        {
            if (document is null) throw new ArgumentNullException(nameof(document));
            var result = DocumentInputType.Unknown;
            var inputType = document.DocumentInputType;
            if (!string.IsNullOrWhiteSpace(inputType))
            {
                // string.Equals compares ordinally and with case, so "incoming" in lower case does
                // not match and ends up with the Incoming default.
                bool incomingDocument = inputType.Equals(DocumentInputType.Incoming.ToString());
                bool outgoingDocument = inputType.Equals(DocumentInputType.Outgoing.ToString());

                if (outgoingDocument)
                {
                    result = DocumentInputType.Outgoing;
                }
                else if (incomingDocument)
                {
                    result = DocumentInputType.Incoming;
                }
            }
            if (result == DocumentInputType.Unknown)
            {
                _log.Warn("Set Default for DocumentInputType to Incoming");
                result = DocumentInputType.Incoming;
            }
            return result;
        }

		/// <summary>
		/// The address type is always Sender.
		/// </summary>
		public StatisticMonitorResult GetSupplierMonitorResult(int profileId, string customerSupplierNumber, int clientId)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);
                var result = statisticServiceRepository.GetSupplierMonitorResult(customerSupplierNumber, clientId, AddressType.Sender, profileId);
                unitOfWork.Commit();
                return result;
            }
        }

        /// <summary>
        /// Reloads the stored row by result.Id and copies its data into the caller's object in
        /// place. The supplier is attached only when it can be found. If no row exists, the object
        /// is left unchanged. result must not be null.
        /// </summary>
        public void Refresh(StatisticMonitorResult result)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);
                var monitor = statisticServiceRepository.GetSupplierMonitorResult(result.Id);
                if (monitor != null)
                {
                    var supplierService = ServiceFactory.Get<ISupplierService>(unitOfWork);
                    var supplier = supplierService.TryGetSupplier(monitor.Number, monitor.ProfileId, monitor.ClientId, monitor.AddressType);
                    monitor.WriteDataTo(result);
                    if (supplier != null)
                    {
                        result.Supplier = supplier;
					}
                }
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Unlike UpdateVisibleInSupplierStatisticResult, this always writes, whether or not the
        /// flag changed.
        /// </summary>
        public void UpdateMonitorResult(StatisticMonitorResult statisticMonitorResult)
        {
            SetVisibleInSupplierStatisticResult(statisticMonitorResult);
            UpdateSupplierMonitorResultInternal(statisticMonitorResult);
        }

        /// <summary>
        /// Only results with a positive SupplierId are recomputed, and all others keep their flag.
        /// The attached supplier is used when present. Otherwise one is loaded, and if that load
        /// yields null the result is hidden.
        /// </summary>
        private void SetVisibleInSupplierStatisticResult(StatisticMonitorResult statisticMonitorResult)
        {
            if (statisticMonitorResult.SupplierId > 0)
            {
                var supplier = statisticMonitorResult.Supplier;
                if (supplier is null)
                {
                    var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                    supplier = supplierService.GetSupplier(statisticMonitorResult.SupplierId, false);
                }

                SetVisibleInSupplierStatisticResult(supplier, statisticMonitorResult);
            }
        }

        /// <summary>
        /// The supplier lookup for visibility goes through the kernel service and not through this
        /// unit of work. createHistoryEntry is passed on to the repository unchanged.
        /// </summary>
        public void InsertOrUpdateSupplierMonitorResult(StatisticMonitorResult statisticMonitorResult, bool createHistoryEntry = true)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                SetVisibleInSupplierStatisticResult(statisticMonitorResult);
                var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);
                statisticServiceRepository.InsertOrUpdateSupplierMonitorResult(statisticMonitorResult, createHistoryEntry);
                unitOfWork.Commit();
            }
        }


		/// <summary>
		/// Deletes the statistic identified by external number, client, address type and profile,
		/// and commits at once.
		/// </summary>
		public void DeleteTrainingMonitorStatistic(string externalNumber, int clientId, AddressType addressType, int profileId)
		{
			using (var unitOfWork = CreateUnitOfWork())
			{
				ISupplierStatisticRepository statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);
				statisticServiceRepository.DeleteTrainingMonitorStatistic(externalNumber, clientId, addressType, profileId);
				unitOfWork.Commit();
			}
		}




		/// <summary>
		/// This is the shared lookup used by the update and archive paths. It opens and commits its
		/// own unit of work on each call, even when the caller already holds one.
		/// </summary>
		public StatisticMonitorResult GetSupplierMonitorResultBySupplierId(int supplierId)
		{
			using (var unitOfWork = CreateUnitOfWork())
			{
				var statisticServiceRepository = RepositoryFactory.Get<ISupplierStatisticRepository>(unitOfWork);

				var result = statisticServiceRepository.GetSupplierMonitorResultBySupplierId(supplierId);

				unitOfWork.Commit();
				return result;
			}
		}
	}
}
