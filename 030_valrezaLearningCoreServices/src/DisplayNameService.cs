/*
 * Propagates the display-name translations of the organisation fields CompanyOrganizationvalreZa3
 * to CompanyOrganizationvalreZa6 into the value lists of the deeper fields. For a changed field
 * with number N, its translations are copied into a new container. That container is assigned to
 * the "CompanyOrganizationalUnitNText" column description of each value list for fields N+1 up to
 * 7, and each changed list is saved through the value list service. Only the changed field's own
 * level is processed; the other levels are left untouched.
 */
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Translation.Domain;

using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services
{
    public class DisplayNameService : IDisplayNameService
    {
        private readonly IFieldService _fieldService;
        private readonly IValueListService _valueListService;

        public DisplayNameService(IFieldService fieldService, IValueListService valueListService)
        {
            _fieldService = fieldService;
            _valueListService = valueListService;
        }

        public void UpdateDisplayNameReferences(Field fieldToUpdate)
        {
            // Fields that fail the organisation-field check are ignored before any lookup or value
            // list access takes place.
            if (!fieldToUpdate.IsCompanyOrganizationvalreZaField())
            {
                return;
            }

            UpdateDisplayNameReferences(fieldToUpdate.InternalName);
        }

        /// <summary>
        /// Only one of the four names can match, so at most one loaded container is non-empty; the
        /// other three stay freshly created empty containers and their blocks are skipped. Any
        /// other name, including CompanyOrganizationvalreZa7, changes nothing.
        /// </summary>
        public void UpdateDisplayNameReferences(string fieldToUpdateInternalName)
        {
            DisplayNameTranslationContainer coe3TextDisplayNameTranslationContainer = new DisplayNameTranslationContainer();
            DisplayNameTranslationContainer coe4TextDisplayNameTranslationContainer = new DisplayNameTranslationContainer();
            DisplayNameTranslationContainer coe5TextDisplayNameTranslationContainer = new DisplayNameTranslationContainer();
            DisplayNameTranslationContainer coe6TextDisplayNameTranslationContainer = new DisplayNameTranslationContainer();

            DisplayNameTranslationContainer displayNameTranslationContainer3 = new DisplayNameTranslationContainer();
            DisplayNameTranslationContainer displayNameTranslationContainer4 = new DisplayNameTranslationContainer();
            DisplayNameTranslationContainer displayNameTranslationContainer5 = new DisplayNameTranslationContainer();
            DisplayNameTranslationContainer displayNameTranslationContainer6 = new DisplayNameTranslationContainer();

            if (fieldToUpdateInternalName == "CompanyOrganizationvalreZa3")
            {
                displayNameTranslationContainer3 = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3").DisplayNameTranslationContainer;
            }
            if (fieldToUpdateInternalName == "CompanyOrganizationvalreZa4")
            {
                displayNameTranslationContainer4 = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa4").DisplayNameTranslationContainer;
            }
            if (fieldToUpdateInternalName == "CompanyOrganizationvalreZa5")
            {
                displayNameTranslationContainer5 = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa5").DisplayNameTranslationContainer;
            }
            if (fieldToUpdateInternalName == "CompanyOrganizationvalreZa6")
            {
                displayNameTranslationContainer6 = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa6").DisplayNameTranslationContainer;
            }

            // Example: for CompanyOrganizationvalreZa3 the translations are copied per LCID and
            // set on the "CompanyOrganizationalUnit3Text" column of the value lists for fields 4,
            // 5, 6 and 7.
            if (!displayNameTranslationContainer3.IsEmpty())
            {
                // Copying the texts by LCID gives the value lists a container object separate from
                // the field's own one.
                displayNameTranslationContainer3.ForEach(
                    coe3DisplayName => { coe3TextDisplayNameTranslationContainer.SetText(coe3DisplayName.LCID, coe3DisplayName.Text); }
                    );

                UpdateColumnTextInValueLists(
                    new List<string> { "CompanyOrganizationvalreZa4", "CompanyOrganizationvalreZa5", "CompanyOrganizationvalreZa6", "CompanyOrganizationvalreZa7" },
                    "CompanyOrganizationalUnit3",
                    coe3TextDisplayNameTranslationContainer
                    );
            }

            if (!displayNameTranslationContainer4.IsEmpty())
            {
                displayNameTranslationContainer4.ForEach(
                    coe4DisplayName => { coe4TextDisplayNameTranslationContainer.SetText(coe4DisplayName.LCID, coe4DisplayName.Text); }
                    );

                UpdateColumnTextInValueLists(
                    new List<string> { "CompanyOrganizationvalreZa5", "CompanyOrganizationvalreZa6", "CompanyOrganizationvalreZa7" },
                    "CompanyOrganizationalUnit4",
                    coe4TextDisplayNameTranslationContainer
                    );
            }

            if (!displayNameTranslationContainer5.IsEmpty())
            {
                displayNameTranslationContainer5.ForEach(
                    coe5DisplayName => { coe5TextDisplayNameTranslationContainer.SetText(coe5DisplayName.LCID, coe5DisplayName.Text); }
                    );

                UpdateColumnTextInValueLists(
                    new List<string> { "CompanyOrganizationvalreZa6", "CompanyOrganizationvalreZa7" },
                    "CompanyOrganizationalUnit5",
                    coe5TextDisplayNameTranslationContainer
                    );
            }

            if (!displayNameTranslationContainer6.IsEmpty())
            {
                displayNameTranslationContainer6.ForEach(
                    coe6DisplayName => { coe6TextDisplayNameTranslationContainer.SetText(coe6DisplayName.LCID, coe6DisplayName.Text); }
                    );

                UpdateColumnTextInValueLists(
                    new List<string> { "CompanyOrganizationvalreZa7" },
                    "CompanyOrganizationalUnit6",
                    coe6TextDisplayNameTranslationContainer
                    );
            }
        }

        /// <summary>
        /// Value lists that do not exist are skipped, and a list without the matching text column
        /// is neither changed nor saved. The same container instance is assigned to every list
        /// updated in one call.
        /// </summary>
        private void UpdateColumnTextInValueLists(List<string> companyOrganizationvalreZas, string organizationalUnitToUpdate, DisplayNameTranslationContainer coeXTextDisplayNameTranslationContainer)
        {
            foreach (string companyOrganizationvalreZa in companyOrganizationvalreZas)
            {
                IValueList valueList = _valueListService.GetValueListByName(companyOrganizationvalreZa, true);

                if (valueList == null)
                {
                    continue;
                }

                // The column name is the unit name plus "Text", e.g.
                // "CompanyOrganizationalUnit5Text".
                string textColumnName = organizationalUnitToUpdate + "Text";

                // SingleOrDefault throws if a list has more than one column with this name, which
                // stops the remaining lists in this call from being updated.
                var valueListColumnDescription = valueList.ValueListDescription.ValueListColumnDescriptions.SingleOrDefault(d => textColumnName.Equals(d.ColumnName));
                if (valueListColumnDescription != null)
                {
                    valueListColumnDescription.DisplayNameTranslationContainer = coeXTextDisplayNameTranslationContainer;
                    _valueListService.Update(valueList);
                }
            }
        }
    }
}
