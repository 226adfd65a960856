/*
 * Runs a batch of SQL scripts, then makes sure five user-defined text fields and a document type
 * named "Sonstige" exist, creating only what is missing. Fields are looked up by internal name
 * UserDefined1 to UserDefined5. A new field's display name starts as "Zusatzfeld i" and gets a
 * ".k" suffix when that name is already taken. The doctype is looked up by name and inserted with
 * the Miscellaneous standard type when absent, so the field and doctype steps leave existing
 * entries untouched on a repeated run.
 */
using System;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using valreza.Learning.Domain.Entities.CI;
using valreza.CaptureThis.Common.Doctypes;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 11)]
    [VersionDescription("Dokumenttyp Sonstige & Zusatzfelder 1-5 anlegen")]
    public class UpdateV_4_4_11 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_11));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The scripts run in the listed order, which is not sorted by version: 4.4.20 runs
            // after 4.5.8, before 4.5.19 and 4.5.22.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_11);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_17);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_0);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_3);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_8);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_20);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_19);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_22);
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            // The Text field type is fetched once and attached to every field created in the loop.
            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            // i runs from 1 to 5 inclusive, giving internal names UserDefined1 through
            // UserDefined5.
            for (var i = 1; i <= 5; i++)
            {
                var fieldInternalName = "UserDefined" + i;
                var userDefinedField = fieldService.GetFieldByInternalName(fieldInternalName);  
                
                // A field that already has this internal name is kept as it is; its name and
                // settings are not changed.
                if (userDefinedField == null)
                {
                    userDefinedField = new Field();
                    userDefinedField.Name = "Zusatzfeld " + i;
                    
                    // On a name clash, for example with "Zusatzfeld 2", the code tries "Zusatzfeld
                    // 2.1", "Zusatzfeld 2.2" and so on up to ".99" and takes the first free name;
                    // if all 99 are taken, the field keeps the clashing base name.
                    if(fieldService.FieldExists(userDefinedField.Name))
                    {
                        for(int k = 1; k < 100; k++)
                        {
                            var name = "Zusatzfeld " + i + "." + k;
                            if(fieldService.FieldExists(name) == false) {
                                userDefinedField.Name = name;
                                break;
                            }
                        }
                    }
                    
                    // The internal name is what the lookup above matches, so a field created here
                    // is found and skipped on the next run.
                    userDefinedField.InternalName = fieldInternalName;
                    userDefinedField.IsVirtual = false;
                    userDefinedField.IgnoreForStatistic = true;
                    userDefinedField.ValueType = FieldValueType.GetValueType(FieldValueType.Value.Text);
                    userDefinedField.FieldTypes.Add(textFieldType);
                    fieldService.Insert(userDefinedField);
                }
            }

            var doctypesService = serviceFactory.Get<IDoctypeService>();
            // The doctype is matched by its display name "Sonstige", not by its standard type.
            var otherDoctype = doctypesService.TryGetDoctypeByName("Sonstige");
            if (otherDoctype == null)
            {
                otherDoctype = new Doctype();
                otherDoctype.Name = "Sonstige";
                otherDoctype.StandardDoctype = StandardDoctype.Miscellaneous;
                doctypesService.Insert(otherDoctype);
            }

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
