/*
 * Shows the version history in a read-only grid. Outside design mode and Visual Studio, the
 * constructor translates the column captions into static fields and then loads the data. The data
 * comes from the version service and goes into a DataTable whose four columns are named by those
 * captions. The current version is the first row, followed by the history in descending Version
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices.Version;
using valreza.Learning.Domain.Entities.Version;
using valreza.LearningTool.UI.BaseClasses;
using valreza.Translation;
using valreza.Translation.Service;

namespace valreza.LearningTool.UI.Admin.Controls.VersionHistory
{
  public partial class UcVersionHistory : ControlBaseWithWorkingObject
  {
    /// <summary>
    /// Static fields are shared by all instances, and each new instance assigns them again.
    /// </summary>
    private static ITranslationService translationService;

    /// <summary>
    /// These captions are both the column names and the keys that PopulateDataTable uses to fill
    /// rows, so both methods must read the same values.
    /// </summary>
    private static string versionsverlauf;
    private static string modul;
    private static string version;
    private static string beschreibung;
    private static string updateBeschreibung;

    public UcVersionHistory()
    {
      InitializeComponent();
      // Translate must run before getVersionsHistory, because the columns are named from the
      // fields it sets.
      if (DesignMode == false && DebugTools.IsVisualStudio == false)
      {
        Translate();
        getVersionsHistory();
      }
    }

    private void Translate()
    {
      translationService = Kernel.Instance.Get<ITranslationService>();
      versionsverlauf = translationService.Translate(TranslationKeys.Versionsverlauf, "Versionsverlauf");
      modul = translationService.Translate(TranslationKeys.Modul, "Modul");
      version = translationService.Translate(TranslationKeys.Version2, "Version");
      beschreibung = translationService.Translate(TranslationKeys.Beschreibung, "Beschreibung");
      updateBeschreibung = translationService.Translate(TranslationKeys.Update_Beschreibung, "Update-Beschreibung");
    }
    private void getVersionsHistory()
    {
      IVersionService versionService = Kernel.Instance.Get<IVersionService>();

      VersionEntry actualVersion = versionService.ActualVersion;
      List<VersionEntry> history = versionService.History;

      DataTable versionTable = CreateDataTable();
      // The current version is added first, ahead of any sorting, and is not checked against the
      // history list.
      PopulateDataTable(versionTable, actualVersion);

      // The history is sorted by Version, highest first, before its rows are added. Rows keep the
      // order in which they are added.
      foreach (VersionEntry versionEntry in history.OrderByDescending(x => x.Version).ToList())
      {
        PopulateDataTable(versionTable, versionEntry);
      }

      dgvMainView.DataSource = versionTable;
      // Sizing and read-only mode are set after binding, so they apply to the columns the
      // DataTable created.
      dgvMainView.AutoResizeColumnHeadersHeight();
      dgvMainView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
      dgvMainView.ReadOnly = true;
    }

    private DataTable CreateDataTable()
    {
      DataTable table = new DataTable(versionsverlauf);
      // The local variables hide the static fields, which is why the caption fields are qualified
      // with the class name here.
      DataColumn modul = new DataColumn(UcVersionHistory.modul);
      DataColumn version = new DataColumn(UcVersionHistory.version);
      DataColumn description = new DataColumn(beschreibung);
      DataColumn updateDescription = new DataColumn(updateBeschreibung);

      // DataTable column names must be unique, ignoring case. If two translated captions were
      // equal, Add would throw a DuplicateNameException.
      table.Columns.Add(modul);
      table.Columns.Add(version);
      table.Columns.Add(description);
      table.Columns.Add(updateDescription);

      return table;
    }

    private void PopulateDataTable(DataTable versionsHistory, VersionEntry versionEntry)
    {
      // NewRow takes the table's four columns, and each cell is set through its caption name.
      DataRow row = versionsHistory.NewRow();
      row[modul] = versionEntry.Module;
      row[version] = versionEntry.Version;
      row[beschreibung] = versionEntry.Description;
      row[updateBeschreibung] = versionEntry.UpdateDescription;

      versionsHistory.Rows.Add(row);
    }
  }
}
