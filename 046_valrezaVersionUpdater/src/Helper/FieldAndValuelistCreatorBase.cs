/*
 * Shared base for creators that build fields and value lists for one profile during an update. The
 * constructor stores the services, reads the product kind from the profile and the database state
 * from the updater session, and resolves the needed field types by internal name once. Subclasses
 * implement Create using these stored values.
 */
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.Helper
{
    public abstract class FieldAndValuelistCreatorBase : IFieldAndValuelistCreatorBase
    {
        protected IFieldService FieldService { get; }
        protected IServiceFactory ServiceFactory { get; }
        protected IValueListService ValueListService { get; }
        protected Profile Profile { get; }

        protected bool DatabaseIsEmptyOrIsDeveloperDb { get; }

        protected bool IsPostDistributorProduct { get; }
        protected bool IsBookingProduct { get; }

        /// <summary>
        /// Resolved once in the constructor; each field stores whatever the field type service
        /// returns for its name.
        /// </summary>
        protected readonly FieldType textType;
        private readonly FieldType dateType;
        private readonly FieldType percentType;
        private readonly FieldType numberType;
        private readonly FieldType articleNoType;
        private readonly FieldType currencyType;

        protected WriteLog WriteInfoToUi { get; }

        public abstract void Create();

        public FieldAndValuelistCreatorBase(IFieldService fieldService, IServiceFactory serviceFactory, IFieldTypeService fieldTypeService, WriteLog writeInfoToUi, IValueListService valueListService, Profile profile)
        {
            FieldService = fieldService;
            ServiceFactory = serviceFactory;
            ValueListService = valueListService;
            Profile = profile;
            WriteInfoToUi = writeInfoToUi;
            IsPostDistributorProduct = profile.IsPostDistributorProduct();
            IsBookingProduct = profile.IsBookingProduct();
            DatabaseIsEmptyOrIsDeveloperDb = UpdaterSession.Instance.IsDatabaseEmpty || UpdaterSession.Instance.IsDevelopmentDatabase;
            // Five of the types use fixed internal names; the article-number type takes its name
            // from InternalNameFieldtypeMapper.
            textType = fieldTypeService.GetFieldTypeByInternalName("Text");
            dateType = fieldTypeService.GetFieldTypeByInternalName("Date");
            percentType = fieldTypeService.GetFieldTypeByInternalName("Percent");
            numberType = fieldTypeService.GetFieldTypeByInternalName("Number");
            articleNoType = fieldTypeService.GetFieldTypeByInternalName(InternalNameFieldtypeMapper.ArticleNo);
            currencyType = fieldTypeService.GetFieldTypeByInternalName("Currency");
        }

        /// <summary>
        /// Sums the row counts of all value lists attached to the field, with one service call per
        /// list, and returns true when the total is above zero. A field with no lists gives 0 and
        /// therefore false.
        /// </summary>
        protected bool IsValueListEmpty(Field field)
        {
            var result = field.ValueLists.Sum(x => ValueListService.GetRowCount(x));
            return result > 0;
        }
    }
}
