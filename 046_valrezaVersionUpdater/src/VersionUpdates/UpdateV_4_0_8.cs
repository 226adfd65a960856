/*
 * Runs the embedded SQL resource for 4.0.8 and then migrates the column descriptions of every
 * value list. Each description gets a non-null FieldTypeIds list, and Text columns whose list is
 * empty are filled with ids of text formats found on the format field types. MigrateFieldTypeIds
 * resolves its services from the global kernel, not from the passed service factory. It saves
 * every value list through Update, whether or not anything changed.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;
using IValueList = valreza.Learning.Domain.Entities.Recognition.ValueLists.IValueList;
using ValueList = valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("CustomObjects Table and FieldTypeIds on ValueList")]
  [Version(4, 0, 8, 0)]
  public class UpdateV_4_0_8 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_0_8));

    #region IVersionUpdater Members

    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }

    #endregion

    #region IVersionUpdate Members

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // The script runs before the migration, so the value lists are loaded after it has run.
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_8);

      MigrateFieldTypeIds();

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    #endregion

    private void MigrateFieldTypeIds()
    {
      var valueListService = Kernel.Instance.Get<IValueListService>();

      var valueLists = valueListService.GetValueLists();
      foreach (IValueList valueList in valueLists)
      {
        // A list without a description skips the column pass but is still saved below.
        if (((ValueList)valueList).ValueListDescription != null)
        {
          foreach (ValueListColumnDescription vldesc in ((ValueList)valueList).ValueListDescription.ValueListColumnDescriptions)
          {
            // A null list is replaced with an empty one so that Count and Add below can run.
            if (vldesc.FieldTypeIds == null)
              vldesc.FieldTypeIds = new List<int>();

            if (vldesc.ValueListColumnType == ValueListColumnType.Text)
              //assign FormatProvider to all Text fieldstypes where old wrongly stored
              if (vldesc.FieldTypeIds.Count == 0)
              {
                // The using block disposes the base class's DbConnection when it ends, once for
                // each Text column that needs ids.
                using (DbConnection)
                {
                    var fieldTypeService = Kernel.Instance.Get<IFieldTypeService>();

                    var fieldTypes = fieldTypeService.GetFieldtypes();

                    if (fieldTypes.Any())
                    {
                      foreach (var fieldType in fieldTypes)
                      {
                        // Only format field types are searched; other field types add nothing.
                        if (fieldType is FormatFieldType)
                        {
                          var aFieldType = (FormatFieldType)fieldType;
                          foreach (var format in aFieldType.AssignedFormats)
                          {
                            // Because && binds tighter than ||, the null check guards only the
                            // FormatProvider test. The break stops at the first matching format,
                            // so each field type adds at most one id. Example: field type A with
                            // formats Date and Text, plus field type B with TextText, adds the ids
                            // of Text and TextText.
                            if (format.InternalName == "TextText" ||
                                format.InternalName == "Text" ||
                                format.FormatProvider != null && format.FormatProvider.ToString().IndexOf("TextFormatProvider") > -1)
                            {
                              vldesc.FieldTypeIds.Add(format.Id);
                              break;
                            }
                          }
                        }
                      }
                    }
                }
              }
          }
        }

        //save valuelist to write record to CustomObjects-Table when updating old ValueListColumns with CustomObjekte
        Kernel.Instance.Get<IValueListService>().Update(valueList);
      }
    }

  }
}
