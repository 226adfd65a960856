/*
 * For the fields with internal names PostingAccount, CostCentre and TaxRateKey, finds each linked
 * value list of type CIArticlesWithSearchText and gives it a comma-type search-text column. The
 * list is saved only when that column was actually added. No SQL script runs here; all changes go
 * through the value list service taken from the global kernel rather than the passed factory.
 */
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;
using ValueList = valreza.Learning.Domain.Entities.Recognition.ValueLists.ValueList;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("Add SearchText to ValueLists ")]
  [Version(4, 2, 3, 0)]
  public class UpdateV_4_2_3 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_2_3));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      var fieldService = Kernel.Instance.Get<IFieldService>();
      var valueListService = Kernel.Instance.Get<IValueListService>();

      var fieldNames = new[]
                         {
                           "PostingAccount",
                           "CostCentre",
                           "TaxRateKey"
                         };

      foreach (string fieldName in fieldNames)
      {
        var field = fieldService.GetFieldByInternalName(fieldName);
        // A field that is not found is skipped.
        if (field != null)
        {
          foreach (var valueListId in field.ValueListIds)
          {
            // The result is cast to the concrete ValueList to reach the description and column
            // collections used in AddSearchTextColumn.
            var valueList = (ValueList)valueListService.GetValueList(valueListId);
            if (valueList.ListType == ValueListType.Value.CIArticlesWithSearchText)
              AddSearchTextColumn(valueListService, valueList);
          }
        }
      }
      
      return new StandardVersionUpdateResult        {
                                                      Success = true
                                                    };
    }

    /// <summary>
    /// Die SearchText-Column hinzufügen, falls noch nicht vorhanden
    /// </summary>
    private static void AddSearchTextColumn(IValueListService valueListService, ValueList valueList)
    {
      const string columnName = "Suchtexte";

      // The check is by Displayname, so a list that already has this column is left untouched and
      // a rerun saves nothing.
      if(!valueList.ValueListDescription.ValueListColumnDescriptions.Any(x => x.Displayname == columnName))
      {
        var columnDesc = new ValueListColumnDescription
        {
          Displayname = columnName,
          ColumnName = columnName,
          ShowValueInText = false,
          ShowInAdminConfig = true,
          DisplayForSearch = true,
          ValueListColumnType = ValueListColumnType.Comma
        };

        valueList.ValueListDescription.ValueListColumnDescriptions.Add(columnDesc);

        //Add Columns for DataBase-Use
        foreach (var c in valueList.ValueListDescription.ValueListColumnDescriptions)
        {
          // This pass covers every description, not only the new one, so any description without a
          // matching column (compared with case-sensitive Equals on ColumnName) gets one. Example:
          // descriptions Nr, Name and Suchtexte checked against the single column Nr adds Name and
          // Suchtexte.
          if (!valueList.Columns.Any(v => v.ColumnName.Equals(c.ColumnName)))
          {
            var newColumn = new ValueListColumn() { ColumnName = c.ColumnName };
            valueList.AddColumn(newColumn);
          }
        }

        // Saves only inside this branch, after both the description and the columns are in place.
        valueListService.Update(valueList);

      }
    }

    #region IVersionUpdater Members

    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }

    #endregion
  }
}
