/*
 * Serves user, group and permission lookups, statistic queue updates, trained line item reads and
 * deletes, e-mail address trust lists, table statistic configuration, trained files and lookup
 * rule updates. Each method keeps the shared shape: a timing scope, a unit of work chosen for its
 * area, one repository call, Commit, and HandleException followed by a rethrow. The unit of work
 * type varies by area, such as UserRead, Statistics, EmailTrustLists, LearnData,
 * AdditionalLookups, or an INHUnitOfWork. Payloads are decoded in three ways: with
 * GetCompressionType(), with PayloadHelper.GetDefault(), or with the CompressedBytesToObject
 * overload that takes no compression type. Callers must encode to match the form each method uses.
 */
namespace valreza.Workflow.Admin.WebConnection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel.Description;
    using System.ServiceModel.Activation;
#region NameSpaces added by code migration
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Email;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Login;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.Files;
using valreza.Learning.Data.IRepositories.Addresses;
using valreza.Learning.Data.IRepositories.Authentication;
using valreza.Learning.Data.IRepositories.Email;
using valreza.Learning.Data.IRepositories.LineItems;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.AF.Data.NHibernate;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Workflow.Core.Util;
using valreza.Learning.Core.ServiceBase;
#endregion

    public partial class WebConnectionServiceImpl : ServiceBase, IWebConnectionService
    {
        /// <summary>
        /// Returns every permission compressed with PayloadHelper.GetDefault(). The UserRead unit
        /// of work is used for all permission, group and user queries in this file.
        /// </summary>
        public byte[] GetAllPermissions()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                IPermissionLoginRepository repo = RepositoryFactory.Get<IPermissionLoginRepository>(uow);

                var values = repo.GetAllPermissions();
                var res = PayloadHelper.ObjectToCompressedBytes(values, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Decodes the Permissions payload with GetCompressionType(), so it must be compressed with
        /// that type, and returns the matching id as a plain int.
        /// </summary>
        public int GetPermissionId(byte[] permission)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                var perm = (Permissions)PayloadHelper.CompressedBytesToObject(permission, GetCompressionType());
	            IPermissionLoginRepository repo = RepositoryFactory.Get<IPermissionLoginRepository>(uow);

                var values = repo.GetPermissionId(perm);
                uow.Commit();
                return values;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the single permission for permissionId, compressed with
        /// PayloadHelper.GetDefault().
        /// </summary>
        public byte[] GetPermission(int permissionId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                IPermissionLoginRepository repo = RepositoryFactory.Get<IPermissionLoginRepository>(uow);

                var values = repo.GetPermission(permissionId);
                var res = PayloadHelper.ObjectToCompressedBytes(values, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every user group, compressed with PayloadHelper.GetDefault().
        /// </summary>
        public byte[] GetAllGroups()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                IGroupLoginRepository repo = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                var values = repo.GetAllGroups();
                var res = PayloadHelper.ObjectToCompressedBytes(values, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the same UserGroup it received, re-encoded after
        /// IGroupLoginRepository.GetUsersForGroup has been called on it. No return value from that
        /// call is used, so users reach the caller only through changes the call makes to the group
        /// instance.
        /// </summary>
        public byte[] GetUsersForGroup(byte[] userGroup)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                // Uses the CompressedBytesToObject overload without a compression type, while the
                // reply is encoded with PayloadHelper.GetDefault().
                var group = (UserGroup)PayloadHelper.CompressedBytesToObject(userGroup);
	            IGroupLoginRepository repo = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                repo.GetUsersForGroup(group);
                var res = PayloadHelper.ObjectToCompressedBytes(group, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Like GetUsersForGroup, returns the received group re-encoded after the repository call.
        /// Here the repository is also handed the full permission list, loaded in the same unit of
        /// work.
        /// </summary>
        public byte[] GetPermissionsForGroup(byte[] userGroup)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                var group = (UserGroup)PayloadHelper.CompressedBytesToObject(userGroup);
	            IGroupLoginRepository repo = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                // All permissions are loaded on every call, before GetPermissionsForGroup runs,
                // because they are one of its arguments.
                repo.GetPermissionsForGroup(group, RepositoryFactory.Get<IPermissionLoginRepository>(uow).GetAllPermissions());
                var res = PayloadHelper.ObjectToCompressedBytes(group, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns group names as a plain List&lt;string&gt;, with no payload encoding.
        /// </summary>
        public List<string> GetAllGroupNames()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                IGroupLoginRepository repo = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                var values = repo.GetAllGroupNames();
                uow.Commit();
                return values;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns user names as a plain List&lt;string&gt;, with no payload encoding.
        /// </summary>
        public List<string> GetAllUserNames()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                IUserLoginRepository repo = RepositoryFactory.Get<IUserLoginRepository>(uow);

                var values = repo.GetAllUserNames();
                uow.Commit();
                return values;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Writes a StatisticServiceQueueDocument through IStatisticRepository in a Statistics unit
        /// of work. The payload is decoded with the overload that takes no compression type.
        /// </summary>
        public void UpdateStatisticServiceQueueDocument(byte[] statisticServiceQueueDocument)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.Statistics))
                {
                var doc = (StatisticServiceQueueDocument)PayloadHelper.CompressedBytesToObject(statisticServiceQueueDocument);
	            IStatisticRepository repo = RepositoryFactory.Get<IStatisticRepository>(uow);

                repo.UpdateStatisticServiceQueueDocument(doc);
                uow.Commit();
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the StatisticServiceQueue entry described by the payload, passing the decoded
        /// object whole to the repository.
        /// </summary>
        public void DeleteQueueEntry(byte[] queue)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.Statistics))
                {
                var que = (StatisticServiceQueue)PayloadHelper.CompressedBytesToObject(queue);
	            IStatisticRepository repo = RepositoryFactory.Get<IStatisticRepository>(uow);

                repo.DeleteQueueEntry(que);
                uow.Commit();
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads one trained line item by id. Here Commit runs before encoding, the reverse of the
        /// other read methods, so an encoding failure is raised after the unit of work has already
        /// been committed.
        /// </summary>
        public byte[] GetTrainedLineItem(int id)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LearnDataTemplateMasterDataRead))
                {
	            ITrainedLineItemRepository repo = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);

                var values = repo.GetTrainedLineItem(id);
                uow.Commit();
                var res = PayloadHelper.ObjectToCompressedBytes(values, PayloadHelper.GetDefault());
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the trained line item data for tableId and commits, using the same unit of work
        /// type as GetTrainedLineItem.
        /// </summary>
        public void DeleteTrainedLineItemDataForTable(int tableId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LearnDataTemplateMasterDataRead))
                {
	            ITrainedLineItemRepository repo = RepositoryFactory.Get<ITrainedLineItemRepository>(uow);

                repo.DeleteTrainedLineItemDataForTable(tableId);
                uow.Commit();
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the received User re-encoded after IUserLoginRepository.GetGroupsForUser(usr).
        /// As with the group methods, no return value is used, so groups reach the caller only
        /// through changes made to that User instance.
        /// </summary>
        public byte[] GetGroupsForUser(byte[] user)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                var usr = (User)PayloadHelper.CompressedBytesToObject(user);
	            IUserLoginRepository repo = RepositoryFactory.Get<IUserLoginRepository>(uow);

                repo.GetGroupsForUser(usr);

                var res = PayloadHelper.ObjectToCompressedBytes(usr, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the stored password string for userName exactly as the repository gives it, with
        /// no processing here.
        /// </summary>
        public string GetStoredPassword(string userName)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
	            IUserLoginRepository repo = RepositoryFactory.Get<IUserLoginRepository>(uow);

                var pwd = repo.GetStoredPassword(userName);
                uow.Commit();
                return pwd;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Integer overload that returns the group ids for userId as a plain List&lt;int&gt;,
        /// without decoding or encoding a User object.
        /// </summary>
        public List<int> GetGroupsForUserById(int userId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
                IUserLoginRepository repo = RepositoryFactory.Get<IUserLoginRepository>(uow);

                var usr = repo.GetGroupsForUser(userId);

                uow.Commit();
                return usr;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the permission ids for the given group ids as a plain List&lt;int&gt;.
        /// </summary>
        public List<int> GetPermissionsForGroups(List<int> userGroupIds)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
	            IGroupLoginRepository repo = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                // ToList hands the repository a copy, so it cannot alter the caller's list. A null
                // userGroupIds makes ToList throw ArgumentNullException, which passes through
                // HandleException and is rethrown.
                var res = repo.GetPermissionsForGroups(userGroupIds.ToList());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the permission ids for one group limited to one client, as a plain
        /// List&lt;int&gt;.
        /// </summary>
        public List<int> GetGroupClientPermissions(int userGroupId, int clientId)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.UserRead))
                {
	            IGroupLoginRepository repo = RepositoryFactory.Get<IGroupLoginRepository>(uow);

                var res = repo.GetGroupClientPermissions(userGroupId, clientId);
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the e-mail address whitelist compressed with PayloadHelper.GetDefault(), read in
        /// an EmailTrustLists unit of work.
        /// </summary>
        public byte[] GetAddressWhitelist()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.EmailTrustLists))
                {
	            IEmailTrustRepository repo = RepositoryFactory.Get<IEmailTrustRepository>(uow);

                var values = repo.GetAddressWhitelist();
                var res = PayloadHelper.ObjectToCompressedBytes(values, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Blacklist counterpart of GetAddressWhitelist, with the same unit of work type and
        /// encoding.
        /// </summary>
        public byte[] GetAddressBlacklist()
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.EmailTrustLists))
                {
	            IEmailTrustRepository repo = RepositoryFactory.Get<IEmailTrustRepository>(uow);

                var values = repo.GetAddressBlacklist();
                var res = PayloadHelper.ObjectToCompressedBytes(values, PayloadHelper.GetDefault());
                uow.Commit();
                return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

    	/// <summary>
    	/// Inserts or updates a TablesStatisticConfiguration and returns tsc.Id after Commit. The
    	/// repository decides which of the two happens, and the caller receives whatever Id
    	/// InsertOrUpdate left on the decoded instance.
    	/// </summary>
    	public int InsertOrUpdateTablesStatisticConfiguration(byte[] tablesStatisticConfiguration)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LearnDataStatisticConfigurationRepositories))
                {
                var tsc = (TablesStatisticConfiguration)PayloadHelper.CompressedBytesToObject(tablesStatisticConfiguration);
	            ITablesStatisticConfigurationRepository repo = RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(uow);

                repo.InsertOrUpdate(tsc);
                uow.Commit();
                return tsc.Id;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

		/// <summary>
		/// Deletes the decoded TablesStatisticConfiguration, passing the whole object to the
		/// repository.
		/// </summary>
		public void DeleteTablesStatisticConfiguration(byte[] tablesStatisticConfiguration)
		{
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LearnDataStatisticConfigurationRepositories))
                {
                var tsc = (TablesStatisticConfiguration)PayloadHelper.CompressedBytesToObject(tablesStatisticConfiguration);
	            ITablesStatisticConfigurationRepository repo = RepositoryFactory.Get<ITablesStatisticConfigurationRepository>(uow);

                repo.Delete(tsc);
                uow.Commit();
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

    	/// <summary>
    	/// Returns the trained files for a supplier found by number, profile, client and address
    	/// type. When ISupplierService finds no supplier, an empty FileLoadFile list is encoded
    	/// instead, so the caller always gets a payload that decodes to a list, never an encoded
    	/// null.
    	/// </summary>
    	public byte[] GetTrainedFiles(int clientId, AddressType addressType, int profileId, string supplierNumber)
    	{
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.LearnData))
                {
                    IStatisticRepository repo = RepositoryFactory.Get<IStatisticRepository>(uow);

                    var supplier = ServiceFactory.Get<valreza.Learning.Core.IServices.ISupplierService>().GetSupplier(supplierNumber, profileId, clientId, addressType);
                    // The repository is queried with supplier.Id and clientId, not with the
                    // supplier number the caller passed in.
                    var files = supplier == null ? new List<valreza.Learning.Domain.ValueObjects.Files.FileLoading.FileLoadFile>() : repo.GetTrainedFiles(supplier.Id, clientId);

                    var res = PayloadHelper.ObjectToCompressedBytes(files, PayloadHelper.GetDefault());
                    uow.Commit();
                    return res;
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
    	}

	    /// <summary>
	    /// Updates only the priority of a LookupRule, through ILookupRuleRepository in an
	    /// AdditionalLookups unit of work.
	    /// </summary>
	    public void UpdateLookupRulePriority(byte[] rule)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (IUnitOfWork uow = CreateUnitOfWork(UnitOfWorkType.AdditionalLookups))
                {
                LookupRule lkrule = (LookupRule)PayloadHelper.CompressedBytesToObject(rule);
                ILookupRuleRepository repo = RepositoryFactory.Get<ILookupRuleRepository>(uow);

                repo.UpdatePriority(lkrule);
                uow.Commit();
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Updates the whole LookupRule through the INHUnitOfWork from CreateNHUnitOfWork and
        /// ILookupRuleNHRepository. This is a different unit of work and repository from the ones
        /// UpdateLookupRulePriority uses.
        /// </summary>
        public void UpdateLookupRule(byte[] rule)
        {
            try
            {
                using (_autoStopwatchFactory.Create("-"))
                {
                using (INHUnitOfWork uow = CreateNHUnitOfWork())
                {
                // Decoding happens inside this unit of work, so a bad payload throws after the
                // unit of work has been created, and Commit is never reached.
                LookupRule lkrule = (LookupRule)PayloadHelper.CompressedBytesToObject(rule);
                ILookupRuleNHRepository repo = RepositoryFactory.Get<ILookupRuleNHRepository>(uow);

                repo.Update(lkrule);
                uow.Commit();
}                }            }
            catch (Exception ex)
            {
                HandleException(ex);
                throw;
            }
        }
    }
}
