/*
 * Builds one CommonCompletionData snapshot from services resolved through the Ninject kernel:
 * profiles, doctypes, field types, fields, line item tables, line item fields and QA levels.
 * Create runs the loaders in a fixed order on a fresh object and times the whole build. The order
 * matters for the QA levels, which are computed from the profiles and fields already loaded into
 * the same object.
 */
using System.Diagnostics;
using valreza.AF.Common.IoC_Kernel;
using valreza.CompletionV2.Common.Container;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Core.IServices;
using Ninject;

namespace valreza.CompletionV2.Services
{
    public class CommonCompletionDataFactory
    {
        #region constructors

        public CommonCompletionDataFactory()
        {
        }

        #endregion

        #region methods

        public CommonCompletionData Create()
        {           
            // Measures the full load; the elapsed milliseconds go to Debug.Write, which is only
            // compiled into DEBUG builds.
            var stopwatchGetCommonData = new Stopwatch();
            stopwatchGetCommonData.Start();
                
            var commonCompletionData = new CommonCompletionData();

            //Profiles
            LoadProfiles(commonCompletionData);

            //Doctypes
            LoadDoctypes(commonCompletionData);

            //FieldTpes
            LoadFieldTypes(commonCompletionData);

            //Fields
            LoadFields(commonCompletionData);
                
            //LineItems
            LoadLineItemTables(commonCompletionData);
            LoadLineItemFields(commonCompletionData);

            //QALevels
            LoadQALevels(commonCompletionData);

            stopwatchGetCommonData.Stop();
            Debug.Write("GetCommonCompletionData() in" + stopwatchGetCommonData.ElapsedMilliseconds + "ms");

            return commonCompletionData;
        }

        /// <summary>
        /// Adds each line item type's fields under that type's Id, with one GetFields call per
        /// type.
        /// </summary>
        private void LoadLineItemFields(CommonCompletionData commonCompletionData)
        {
            //add the lineitemFields
            var lineItemService = Kernel.Instance.Get<ILineItemService>();
            var lineItemTypes = lineItemService.GetLineItemTypes();
            foreach (var lineItemType in lineItemTypes)
            {
                var lineItemFields = lineItemService.GetFields(lineItemType.Id);
                commonCompletionData.LineItemFields.Add(lineItemType.Id, lineItemFields);
            }
        }

        /// <summary>
        /// Enriches the table entities themselves: each table gets its line item types, and each
        /// type gets its columns built from its fields before the table is added.
        /// </summary>
        private void LoadLineItemTables(CommonCompletionData commonCompletionData)
        {
            var lineItemService = Kernel.Instance.Get<ILineItemService>();
            var lineItemTables = lineItemService.GetTables();
            foreach (var table in lineItemTables)
            {
                table.Types = lineItemService.GetLineItemTypes(table.Id);
                foreach (var type in table.Types)
                {
                    var lineItemFields = lineItemService.GetFields(type.Id);
                    type.FillColumns(lineItemFields);
                }
                commonCompletionData.LineItemTables.Add(table);
            }
		}

		private void LoadDoctypes(CommonCompletionData commonCompletionData)
		{
			var doctypeService = Kernel.Instance.Get<IDoctypeService>();
			var doctypes = doctypeService.GetDoctypes();
			foreach (var doctype in doctypes)
			{
				commonCompletionData.Doctypes.Add(doctype);
			}
		}

		private void LoadProfiles(CommonCompletionData commonCompletionData)
		{
			var profileService = Kernel.Instance.Get<IProfileService>();
			// Only active profiles are loaded, so QA levels are computed for active profiles only.
			var profiles = profileService.GetAllActiveProfiles();
			foreach (var profile in profiles)
			{
				commonCompletionData.Profiles.Add(profile);
			}
		}

		private void LoadFieldTypes(CommonCompletionData commonCompletionData)
		{
			var fieldtypeService = Kernel.Instance.Get<IFieldTypeService>();
			var fieldtypes = fieldtypeService.GetFieldtypes();
			foreach (var fieldtype in fieldtypes)
			{
				commonCompletionData.FieldTypes.Add(fieldtype);
			}
		}

		private void LoadFields(CommonCompletionData commonCompletionData)
		{
			var fieldService = Kernel.Instance.Get<IFieldService>();
			var fields = fieldService.GetFields();
			foreach (var field in fields)
			{
				commonCompletionData.Fields.Add(field);
			}


		}

		/// <summary>
		/// Must run after LoadProfiles and LoadFields, since it iterates what they added; if either
		/// list is empty, no QA levels are added.
		/// </summary>
		private void LoadQALevels(CommonCompletionData commonCompletionData)
		{
			var fieldService = Kernel.Instance.Get<IFieldService>();
			foreach (var profile in commonCompletionData.Profiles)
			{
				foreach (var field in commonCompletionData.Fields)
				{
					// Makes one service call and adds one entry per profile and field pair, e.g. 3
					// profiles and 40 fields give 120 calls and 120 QA levels.
					var fieldQALevel = fieldService.GetQALevel(field.Id, profile.Id, -1);
					commonCompletionData.QALevels.Add(fieldQALevel);
				}
			}
		}
#endregion
	}
}
