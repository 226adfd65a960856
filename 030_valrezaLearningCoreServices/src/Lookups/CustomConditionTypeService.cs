/*
 * Stores and reads custom condition type lookup entries through a repository, fills in translated
 * display names on reads, filters the list by a profile's database validation settings and syncs
 * the table with the conditions known at runtime. Each data method opens its own unit of work,
 * gets the repository for that unit from RepositoryFactory, makes one repository call and commits;
 * the using block then disposes the unit. Any exception is logged and rethrown. The read methods
 * set DisplayName only after the unit of work is closed, passing Name to the translation service
 * as both arguments. ListAvailable and SyncAvailableTypes are built from List, Create and Update,
 * so each of their steps runs in a separate unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.CaptureIntelligence.Services.CustomSettings.Conditions;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.Services.CaptureIntelligence;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Translation.Service;
using Ninject;

namespace valreza.Learning.Core.Services.Lookups
{
    public class CustomConditionTypeService : ServiceBase.ServiceBase, ICustomConditionTypeService
    {
        /// <summary>
        /// One logger shared by all instances and used only by the catch blocks, which log before
        /// rethrowing.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(CustomConditionTypeService));

        public int Create(CustomConditionType customConditionType)
        {
            // Stays -1 only if the repository call throws, and that exception is rethrown, so any
            // id that is returned comes from the repository.
            int id = -1;
            try
            {
                using (AF.Data.UnitOfWork.IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ICustomConditionTypeRepository customConditionTypeRepository = RepositoryFactory.Get<ICustomConditionTypeRepository>(unitOfWork);

                    id = customConditionTypeRepository.Create(customConditionType);

                    // Commit is reached only when the repository call returned; an exception jumps
                    // past it to the catch, and the unit of work is disposed without a commit.
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                // A bare throw keeps the original exception and stack trace, so the caller sees
                // the repository's error after it has been logged here.
                throw;
            }
            return id;
        }

        public CustomConditionType Read(int id)
        {
            CustomConditionType customConditionType;
            try
            {
                using (AF.Data.UnitOfWork.IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ICustomConditionTypeRepository customConditionTypeRepository = RepositoryFactory.Get<ICustomConditionTypeRepository>(unitOfWork);

                    customConditionType = customConditionTypeRepository.Read(id);

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // Translation runs after the unit of work is disposed and outside the try, so an
            // exception from the kernel or the translation service is not logged by this method.
            customConditionType.DisplayName = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(customConditionType.Name, customConditionType.Name);

            return customConditionType;
        }

        public CustomConditionType Read(string name, string typeName)
        {
            CustomConditionType customConditionType;
            try
            {
                using (AF.Data.UnitOfWork.IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ICustomConditionTypeRepository customConditionTypeRepository = RepositoryFactory.Get<ICustomConditionTypeRepository>(unitOfWork);

                    customConditionType = customConditionTypeRepository.Read(name, typeName);

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

        // A null result from the repository is returned unchanged, and the translation service is
        // not fetched.
        if (customConditionType != null)
        {
            ITranslationService translationService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            customConditionType.DisplayName = translationService.Translate(customConditionType.Name, customConditionType.Name);
        }

            return customConditionType;
        }

        public bool Update(CustomConditionType customConditionType)
        {
            var result = false;
            try
            {
                using (AF.Data.UnitOfWork.IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ICustomConditionTypeRepository customConditionTypeRepository = RepositoryFactory.Get<ICustomConditionTypeRepository>(unitOfWork);

                    result = customConditionTypeRepository.Update(customConditionType);

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        public bool Delete(CustomConditionType customConditionType)
        {
            // Only the entity's Id is used, so its other fields are ignored; a null argument
            // throws NullReferenceException here, before any unit of work is opened.
            var result = Delete(customConditionType.Id);
            return result;
        }

        public bool Delete(int id)
        {
            bool result = false;
            try
            {
                using (AF.Data.UnitOfWork.IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ICustomConditionTypeRepository customConditionTypeRepository = RepositoryFactory.Get<ICustomConditionTypeRepository>(unitOfWork);

                    result = customConditionTypeRepository.Delete(id);

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Starts from the full translated list and removes the sender and receiver check types
        /// that the profile's settings leave unused; the remaining entries keep their original
        /// order.
        /// </summary>
        public List<CustomConditionType> ListAvailable(Profile profile)
        {
            List<CustomConditionType> customConditionTypesToRemove = new List<CustomConditionType>();
            List<CustomConditionType> allCustomConditionTypes = List();

            // A missing sender setting defaults to DISABLED and takes the same path as an explicit
            // DISABLED, which removes both sender bank checks. ONLY_IBAN removes only
            // SenderBankAndTaxOrVatDataCheck, IBAN_AND_TAXID_OR_VATID removes nothing, and any
            // other value removes both.
            string customConditionType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_DISABLED);
            if (customConditionType != null && !customConditionType.Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_DISABLED))
            {
                if (customConditionType.Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_ONLY_IBAN))
                {
                    var typeNameToRemove = typeof(SenderBankAndTaxOrVatDataCheck).GetTypeName();
                    // SingleOrDefault throws InvalidOperationException when more than one entry's
                    // TypeName starts with the prefix; when none does it adds null, which matches
                    // no entry in the final filter.
                    customConditionTypesToRemove.Add(allCustomConditionTypes.SingleOrDefault(x => x.TypeName.StartsWith(typeNameToRemove)));
                }
                else if (!customConditionType.Equals(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE_IBAN_AND_TAXID_OR_VATID))
                {
                    var typeNameToRemove = typeof(SenderBankDataCheck).GetTypeName();
                    customConditionTypesToRemove.Add(allCustomConditionTypes.SingleOrDefault(x => x.TypeName.StartsWith(typeNameToRemove)));

                    typeNameToRemove = typeof(SenderBankAndTaxOrVatDataCheck).GetTypeName();
                    customConditionTypesToRemove.Add(allCustomConditionTypes.SingleOrDefault(x => x.TypeName.StartsWith(typeNameToRemove)));
                }
            }
            else
            {
                var typeNameToRemove = typeof(SenderBankDataCheck).GetTypeName();
                customConditionTypesToRemove.Add(allCustomConditionTypes.SingleOrDefault(x => x.TypeName.StartsWith(typeNameToRemove)));

                typeNameToRemove = typeof(SenderBankAndTaxOrVatDataCheck).GetTypeName();
                customConditionTypesToRemove.Add(allCustomConditionTypes.SingleOrDefault(x => x.TypeName.StartsWith(typeNameToRemove)));
            }

            // The receiver VAT ID check is removed only when this setting is DISABLED or missing,
            // since DISABLED is the default; any other value keeps it.
            string receiverVatIdDatabaseValidationType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.RECEIVER_DATABASE_VALIDATION_TYPE_VATID, ProfileCustomSettingConstants.DISABLED);
            if (receiverVatIdDatabaseValidationType != null && receiverVatIdDatabaseValidationType.Equals(ProfileCustomSettingConstants.DISABLED))
            {
                var typeNameToRemove = typeof(ReceiverVatIdAndDatabaseVatIdEqualCheck).GetTypeName();
                customConditionTypesToRemove.Add(allCustomConditionTypes.SingleOrDefault(x => x.TypeName.StartsWith(typeNameToRemove)));
            }

            // The removal entries are instances taken from allCustomConditionTypes itself, so
            // Contains finds them; a new list is returned and allCustomConditionTypes is left as
            // it was.
            List<CustomConditionType> availableTypes = new List<CustomConditionType>(allCustomConditionTypes.Where(x => !customConditionTypesToRemove.Contains(x)));
            return availableTypes;
        }

        public List<CustomConditionType> List()
        {
            List<CustomConditionType> customConditionTypes;
            try
            {
                using (AF.Data.UnitOfWork.IUnitOfWork unitOfWork = CreateUnitOfWork())
                {
                    ICustomConditionTypeRepository customConditionTypeRepository = RepositoryFactory.Get<ICustomConditionTypeRepository>(unitOfWork);

                    customConditionTypes = customConditionTypeRepository.List();

                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }

            // The service is fetched once for the whole loop, even when the list is empty.
            ITranslationService translationService = AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

            foreach (CustomConditionType customConditionType in customConditionTypes)
            {
                customConditionType.DisplayName = translationService.Translate(customConditionType.Name, customConditionType.Name);
            }

            return customConditionTypes;
        }

        /// <summary>
        /// Gives the lookup table one row for each condition type that CiTypeManager reports:
        /// missing types are created and changed ones are updated. Rows whose type is no longer
        /// reported are neither deleted nor deactivated.
        /// </summary>
        public void SyncAvailableTypes()
        {
            List<ICustomSettingCondition> customSettingConditions = CiTypeManager.GetCustomSettingConditions();

            foreach (var customSettingCondition in customSettingConditions)
            {
                // TypeName is the AssemblyQualifiedName, which includes the assembly name,
                // version, culture and public key token; a stored row is found below only if its
                // string matches exactly.
                var CustomSettingConditionFromRuntime = new CustomConditionType()
                {
                    Id = -1,
                    Name = customSettingCondition.DisplayName,
                    TypeName = customSettingCondition.GetType().AssemblyQualifiedName,
                    IsActive = true,
                };

                // The lookup uses the type name only, so a renamed condition is found here and
                // goes to Update.
                CustomConditionType customSettingConditionFromDb = List().FirstOrDefault(x => x.TypeName == CustomSettingConditionFromRuntime.TypeName);

                // List() is called again for each condition, each time in its own unit of work and
                // with every name translated, so a row created earlier in this loop is visible to
                // later lookups.
                if (customSettingConditionFromDb == null)
                {
                    Create(CustomSettingConditionFromRuntime);
                }
                else
                {
                    // When AdminCompareTo reports a difference, only Name and TypeName are copied,
                    // so the stored Id and IsActive are kept.
                    if (!customSettingConditionFromDb.AdminCompareTo(CustomSettingConditionFromRuntime))
                    {
                        customSettingConditionFromDb.Name = CustomSettingConditionFromRuntime.Name;
                        customSettingConditionFromDb.TypeName = CustomSettingConditionFromRuntime.TypeName;

                        Update(customSettingConditionFromDb);
                    }
                }
            }

        }
    }
}
