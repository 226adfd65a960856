/*
 * Sets up standard data for an updater: a bank statement doctype with its fields, a default
 * sum-check configuration for the order confirmation line-item table, and the reassignment of
 * trained line items to the line-item table their doctype uses. Each step reads existing records
 * through the injected services and writes only what is missing or differs, so a repeated run
 * mostly finds nothing to do. Failures are mostly logged and skipped rather than thrown.
 * MoveTrainedLineItemToNewLineItemTable reports through its anyError out flag and passes its
 * messages to dx along with the optional writeLog callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Tools;
using valreza.FieldDefinitions;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Standard;

namespace valreza.VersionUpdater
{
  public partial class StandardBookingSettings : StandardSettingsBase
  {
    /// <summary>
    /// Fields are first collected in the doctype's in-memory ActiveFields, then each is linked
    /// through AddFieldToDoctype. PersonalAccount and CompanyOrganizationvalreZa3 are added only
    /// when the field service returns them.
    /// </summary>
    private void PrepareForBankStatement(IServiceFactory serviceFactory)
    {
      IDoctypeService service1 = serviceFactory.Get<IDoctypeService>();
      Doctype bankStatementDoctype = CreateBankStatementDoctype(service1);
      IFieldService service2 = serviceFactory.Get<IFieldService>();
      bankStatementDoctype.ActiveFields.Add(service2.GetFieldByInternalName("Barcode"));
      bankStatementDoctype.ActiveFields.Add(service2.GetFieldByInternalName("ExternalClientNumber"));
      bankStatementDoctype.ActiveFields.Add(service2.GetFieldByInternalName("SupplierRefId"));
      Field fieldByInternalName1 = service2.GetFieldByInternalName("PersonalAccount");
      if (fieldByInternalName1 != null)
        bankStatementDoctype.ActiveFields.Add(fieldByInternalName1);
      Field fieldByInternalName2 = service2.GetFieldByInternalName("CompanyOrganizationvalreZa3");
      if (fieldByInternalName2 != null)
        bankStatementDoctype.ActiveFields.Add(fieldByInternalName2);
      foreach (Field activeField in bankStatementDoctype.ActiveFields)
      {
        // A failure to link one field is logged, and the loop goes on to the next field.
        try
        {
          service1.AddFieldToDoctype(activeField.Id, bankStatementDoctype.Id, 0);
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }
    }

    /// <summary>
    /// Returns the stored doctype named Kontoauszug if one exists, so a second run creates no
    /// duplicate.
    /// </summary>
    private static Doctype CreateBankStatementDoctype(IDoctypeService doctypeService)
    {
      Doctype byName = doctypeService.TryGetDoctypeByName("Kontoauszug");
      if (byName != null)
        return byName;
      Doctype doctype = new Doctype()
      {
        Name = "Kontoauszug",
        InternalName = "Kontoauszug",
        ExportValue = "Kontoauszug",
        StandardDoctype = StandardDoctype.BankStatement
      };
      doctype.DisplayNameTranslationContainer.Init("Kontoauszug", true);
      // An Id below 1 means the record has not been stored yet. It is inserted, and its doctype
      // field is created right after the insert, which gives it an Id.
      if (doctype.Id < 1)
      {
        doctypeService.Insert(doctype);
        doctypeService.CreateDoctypeFieldForDoctype(doctype);
      }
      else
        doctypeService.Update(doctype);
      // Re-reads the doctype by Id, so the caller gets the stored state rather than the local
      // object.
      return doctypeService.GetDoctype(doctype.Id);
    }

    /// <summary>
    /// Passes the exception text to the debug helper and logs the exception. The text goes to
    /// _writeInfoToUi only when showInUpdaterUI is true, which is the default.
    /// </summary>
    private void HandleException(Exception e, bool showInUpdaterUI = true)
    {
      DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(e.ToString());
      _log.Error(e);
      if (!showInUpdaterUI)
        return;
      this._writeInfoToUi(e.ToString());
    }

    /// <summary>
    /// Runs the general routine for the order confirmation line-item table. It uses NetTotal as the
    /// reference sum field on the Auftragsbestätigung doctype and TotalPrice as the reference sum
    /// column.
    /// </summary>
    public static void SetDefaultTablesStatisticConfigurations(
      ITablesStatisticConfigurationService tablesStatisticConfigurationService,
      ILineItemService lineItemService,
      IFieldService fieldService,
      IDoctypeService doctypeService)
    {
      StandardBookingSettings.SetDefaultTablesStatisticConfiguration(tablesStatisticConfigurationService, lineItemService, fieldService, doctypeService, "Order Confirmation Line Items", TableLineType.OrderConfirmationData, "Auftragsbestätigung", "NetTotal", "TotalPrice");
    }

    /// <summary>
    /// Ensures a line-item table has a statistic configuration that links a header sum field to a
    /// table sum column. flag1 means the configuration must be saved. flag2 means the sum field is
    /// added to the doctype. flag3 means the sum column is added to the line-item type. If the
    /// table or either field is missing, the method logs a warning and changes nothing.
    /// </summary>
    public static void SetDefaultTablesStatisticConfiguration(
      ITablesStatisticConfigurationService tablesStatisticConfigurationService,
      ILineItemService lineItemService,
      IFieldService fieldService,
      IDoctypeService doctypeService,
      string lineItemTableName,
      TableLineType tableLineType,
      string doctypeName,
      string internalNameReferenceSumField,
      string internalNameReferenceSumColumn)
    {
      LineItemTable tableByInternalName = lineItemService.GetTableByInternalName(lineItemTableName);
      if (tableByInternalName == null)
      {
        StandardBookingSettings._log.Warn("Cannot set default TablesStatisticConfigurations for " + lineItemTableName + ". No such table.");
      }
      else
      {
        Field fieldByInternalName1 = fieldService.GetFieldByInternalName(internalNameReferenceSumField);
        Field fieldByInternalName2 = fieldService.GetFieldByInternalName(internalNameReferenceSumColumn);
        if (fieldByInternalName1 == null || fieldByInternalName2 == null)
        {
          StandardBookingSettings._log.Warn("Cannot set default TablesStatisticConfigurations for " + tableByInternalName.TableName + ". ReferenceSumField or ReferenceSumColumn not found");
        }
        else
        {
          // Looks up the configuration for the table with both optional arguments left empty.
          TablesStatisticConfiguration configuration = tablesStatisticConfigurationService.GetTablesStatisticConfiguration(tableByInternalName.Id, new int?(), new int?());
          if (configuration != null && configuration.ReferenceSumFieldId > 0 && configuration.ReferenceSumColumnId > 0)
            StandardBookingSettings._log.Debug("There is no reason to add new TablesStatisticConfigurations for " + lineItemTableName + ". It already exists.");
          bool flag1 = false;
          bool flag2 = false;
          bool flag3 = false;
          // With no configuration at all, a new one is built with Id -1 holding both field Ids,
          // and all three actions are set.
          if (configuration == null)
          {
            StandardBookingSettings._log.Info("Create default TablesStatisticConfigurations for " + lineItemTableName + ". With ReferenceSumField '" + internalNameReferenceSumField + "' and ReferenceSumColumn '" + internalNameReferenceSumColumn + "'");
            configuration = new TablesStatisticConfiguration(-1)
            {
              TableId = tableByInternalName.Id,
              ReferenceSumFieldId = fieldByInternalName1.Id,
              ReferenceSumColumnId = fieldByInternalName2.Id
            };
            flag1 = true;
            flag2 = true;
            flag3 = true;
          }
          // An existing configuration that already points at the wanted sum field still gets that
          // field added to the doctype. For example, with ReferenceSumFieldId 5 equal to the
          // NetTotal field Id, flag2 becomes true but nothing is saved.
          if (!flag1 && configuration.ReferenceSumFieldId == fieldByInternalName1.Id)
            flag2 = true;
          // A field Id of zero or less is treated as unset and filled in, which forces a save and
          // the doctype link.
          if (configuration.ReferenceSumFieldId <= 0)
          {
            StandardBookingSettings._log.Info("Set ReferenceSumField for " + lineItemTableName + " to '" + internalNameReferenceSumField + "'");
            configuration.ReferenceSumFieldId = fieldByInternalName1.Id;
            flag1 = true;
            flag2 = true;
          }
          // This check is skipped once flag1 is set. For example, an existing configuration with
          // field Id 0 and a matching column Id 7 is saved with the new field Id. The column is
          // not added to the line-item type in that case.
          if (!flag1 && configuration.ReferenceSumColumnId == fieldByInternalName2.Id)
            flag3 = true;
          if (configuration.ReferenceSumColumnId <= 0)
          {
            StandardBookingSettings._log.Info("Set ReferenceSumColumn for " + lineItemTableName + " to '" + internalNameReferenceSumColumn + "'");
            configuration.ReferenceSumColumnId = fieldByInternalName2.Id;
            flag1 = true;
            flag3 = true;
          }
          if (flag1)
            tablesStatisticConfigurationService.InsertOrUpdate(configuration);
          if (flag2)
          {
            StandardBookingSettings._log.Info("Set ReferenceSumField '" + internalNameReferenceSumField + "' to doctype '" + doctypeName + "'");
            Doctype doctypeByName = doctypeService.GetDoctypeByName(doctypeName);
            if (doctypeByName == null)
              StandardBookingSettings._log.Warn("Doctype '" + doctypeName + "' not found");
            else
              doctypeService.AddFieldToDoctype(fieldByInternalName1.Id, doctypeByName.Id, 0);
          }
          // When the column needs no adding, the method ends here.
          if (!flag3)
            return;
          StandardBookingSettings._log.Info(string.Format("Add ReferenceSumColumn '{0}' to table '{1}' on lineItemType '{2}'.", internalNameReferenceSumColumn, lineItemTableName, tableLineType));
          if (tableByInternalName.Types == null)
          {
            StandardBookingSettings._log.Warn("LineItemTable '" + lineItemTableName + "' has no Types collection.");
          }
          else
          {
            // Picks the table's line-item type with the requested TableLineType, then adds the sum
            // column to it and stores it.
            LineItemType lineItemType = tableByInternalName.Types.Find(x => x.TableLineType == tableLineType);
            if (lineItemType != null)
            {
              lineItemType.AddColumn(fieldByInternalName2);
              lineItemService.InsertOrUpdate(lineItemType);
            }
            else
              StandardBookingSettings._log.Warn(string.Format("LineItemType '{0}' not found on table '{1}'.", tableLineType, lineItemTableName));
          }
        }
      }
    }

    /// <summary>
    /// For every trained line item, finds its doctype and the single non-virtual table that doctype
    /// uses. If the item sits in another table, it is moved there together with a matching
    /// line-item type. anyError is set when no doctype, no table or several tables are found.
    /// Exceptions for one item are logged and the loop continues.
    /// </summary>
    public static void MoveTrainedLineItemToNewLineItemTable(
      ILineItemService lineItemService,
      IFileService fileService,
      Profile defaultProfile,
      IResultService resultService,
      IDoctypeService doctypeService,
      IFieldService fieldService,
      out bool anyError,
      Action<string> writeLog = null)
    {
      anyError = false;
      List<LineItemTable> tables = lineItemService.GetTables();
      List<TrainedLineItem> allTrainedLineItems = lineItemService.GetAllTrainedLineItems();
      foreach (TrainedLineItem trainedLineItem in allTrainedLineItems)
      {
        try
        {
          File file = fileService.GetFile(trainedLineItem.FileId);
          string archiveId = file.ArchiveId;
          int num;
          // A default profile with exactly one doctype decides the doctype directly. With zero or
          // several, the doctype comes from the learning tool result for the archive, then from
          // the stored document.
          if (defaultProfile.DoctypeIds.Count == 1)
          {
            num = defaultProfile.DoctypeIds.Single<int>();
          }
          else
          {
            LearningToolDoctype learningToolDoctype = resultService.GetLearningToolDoctype(archiveId);
            int? nullable;
            if (learningToolDoctype == null)
            {
              nullable = new int?();
            }
            else
            {
              nullable = new int?(learningToolDoctype.DoctypeId);
            }
            num = nullable ?? 0;
            if (num <= 0)
            {
              // The document service is taken from the global kernel rather than passed in as a
              // parameter.
              IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
              Document byId = documentService.GetById(archiveId);
              if (byId != null && byId.Doctype > 0)
                num = byId.Doctype;
            }
            // Without a doctype above 0, the item is skipped and flagged as an error.
            if (num <= 0)
            {
              StandardBookingSettings.dx("Kein Dokumenttyp für ArchiveId " + archiveId + " hinterlegt", ref writeLog);
              anyError = true;
              continue;
            }
          }
          Doctype doctype = doctypeService.GetDoctype(num);
          // Candidate tables are those whose Id is in the doctype's ActiveTableIds and that are
          // not virtual.
          List<LineItemTable> list = tables.Where<LineItemTable>(x => doctype.ActiveTableIds.Contains(x.Id) && !x.IsVirtual).ToList<LineItemTable>();
          if (list.Count == 1)
          {
            LineItemTable on = list.Single<LineItemTable>();
            // Items already in the target table are left untouched.
            if (trainedLineItem.TableId != on.Id)
            {
              LineItemTable lineItemTable = lineItemService.GetTable(trainedLineItem.TableId);
              StandardBookingSettings.dx(string.Format("Verschiebe Positionsregel #{0} von '{1}' nach '{2}'", trainedLineItem.Id, lineItemTable.DisplayName, on.DisplayName), ref writeLog);
              trainedLineItem.TableId = on.Id;
              LineItemType currentLineItemType = lineItemService.GetLineItemType(trainedLineItem.LineItemTypeId);
              // The line-item type in the target table is matched by the InternalName of the
              // item's current type.
              LineItemType lineItemType = on.Types.FirstOrDefault<LineItemType>(x => x.InternalName == currentLineItemType.InternalName);
              trainedLineItem.LineItemTypeId = lineItemType.Id;
              lineItemService.Update(trainedLineItem);
              bool flag = false;
              // Each cell whose field Id is above 0 and which the target type lacks has that field
              // added. The type is stored once, and only if at least one field was added.
              foreach (TrainedLineItemCellData allCell in trainedLineItem.Data.AllCells)
              {
                if (allCell.FieldId > 0)
                {
                  if (!lineItemType.Fields.Values.Any<Field>(x => x.Id == allCell.FieldId))
                  {
                    Field field = fieldService.GetField(allCell.FieldId);
                    lineItemType.AddField(field);
                    StandardBookingSettings.dx(string.Format("Add '{0}' to '{1}' of '{2}'", field, lineItemType.DisplayName, on.DisplayName), ref writeLog);
                    flag = true;
                  }
                }
              }
              if (flag)
                lineItemService.Update(lineItemType);
            }
          }
          else if (list.Count == 0)
          {
            StandardBookingSettings.dx(string.Format("Keine Tabelle für Dokumenttyp {0} hinterlegt", doctype), ref writeLog);
            anyError = true;
          }
          else if (list.Count > 1)
          {
            // With several candidate tables, the message says whether the item's current table is
            // still among them. Either way, the item stays where it is and anyError is set.
            LineItemTable table = lineItemService.GetTable(trainedLineItem.TableId);
            if (list.Any<LineItemTable>(x => x.Id == table.Id))
            {
              StandardBookingSettings.dx(string.Format("WARN: Mehr als eine Tabelle für den Dokumenttyp {0} vorhanden. {1} ist noch mit dem Dokumenttyp verknüpft.", doctype, table.DisplayName) + "Mögliche Tabellen sind: " + string.Join(",", list.Select<LineItemTable, string>(x => x.DisplayName)), ref writeLog);
            }
            else
            {
              StandardBookingSettings.dx(string.Format("ERR: Mehr als eine Tabelle für den Dokumenttyp {0} vorhanden. {1} ist nicht mehr mit dem Dokumenttyp verknüpft.", doctype, table.DisplayName) + "Mögliche Tabellen sind: " + string.Join(",", list.Select<LineItemTable, string>(x => x.DisplayName)), ref writeLog);
            }
            anyError = true;
          }
        }
        catch (Exception ex)
        {
          StandardBookingSettings._log.Error(ex);
          StandardBookingSettings.dx(ex.ToString(), ref writeLog);
        }
      }
    }
  }
}
