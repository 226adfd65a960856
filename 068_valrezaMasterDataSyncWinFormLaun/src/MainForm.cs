/*
 * Builds a command line from the form's controls for valreza.MasterDataSyncConsole.exe, shows it
 * in the read-only argumentsTextBox, and starts that console with it when Start is clicked. On
 * load, both checked lists are filled with the same names and the connection control gets a
 * connection built from the command line or from DataBases. Every change handler and the Start
 * button call GetArguments, which reads all controls fresh and appends a /DB argument built by
 * GetConnectionString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Security;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Presentation;
using valreza.CaptureThis.Common.Tools;
using valreza.Data;
using valreza.Data.Controls;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using DevExpress.XtraEditors;
using Ninject;

namespace valreza.MasterDataSync.WinFormLauncher
{
  public partial class MainForm : FormBaseWithServices
  {
    public MainForm()
    {
      InitializeComponent();
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
      // The lists and the connection are set up before the first preview is built, so the initial
      // argument string already carries the /DB part.
      InitDataToSync();
      InitDatabaseConnection();
      UpdateArgumentStringAndReport();
      // The debugger switch can only be chosen on a machine that DebugTools.IsValrezaPC accepts.
      attachDebuggerCheckBox.Enabled = DebugTools.IsValrezaPC();
    }

    /// <summary>
    /// Both lists get the full name set, so any entry can be either included or excluded.
    /// </summary>
    private void InitDataToSync()
    {
      List<string> dataToSyncNames = DataToSyncNames.GetAllInternalNames();

      dataToSyncCheckedListBox.BeginUpdate();
      // Clearing first keeps a second call from listing every name twice.
      dataToSyncCheckedListBox.Items.Clear();
      foreach (string dataToSyncName in dataToSyncNames)
      {
        dataToSyncCheckedListBox.Items.Add(dataToSyncName);
      }
      dataToSyncCheckedListBox.EndUpdate();
      
      dataNotToSyncCheckedListBox.BeginUpdate();
      dataNotToSyncCheckedListBox.Items.Clear();
      foreach (string dataToSyncName in dataToSyncNames)
      {
        dataNotToSyncCheckedListBox.Items.Add(dataToSyncName);
      }
      dataNotToSyncCheckedListBox.EndUpdate();
    }


    /// <summary>
    /// A LearningDB value on this program's own command line takes precedence;
    /// DataBases.GetConnectionString is only the fallback.
    /// </summary>
    private void InitDatabaseConnection()
    {
      var arguments = new LearningArgumentParser(Environment.GetCommandLineArgs());

      var connectionString = arguments.LearningDB;
      if (string.IsNullOrWhiteSpace(connectionString))
      {
        connectionString = DataBases.GetConnectionString();
      }

      // If neither source yields a string, DbConnection keeps the null set by the designer,
      // GetConnectionString returns empty and no /DB argument is produced.
      if (!string.IsNullOrWhiteSpace(connectionString))
      {
        var dbConnectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
        dbConnectionFactory.Setup(connectionString);

        dbConnectionControl.DbConnection = dbConnectionFactory.Create();
      }
    }

    private void btnStart_Click(object sender, EventArgs e)
    {
      try
      {
        // The string is rebuilt from the current controls rather than read from the preview box,
        // so checkboxes that have no change handler are still picked up.
        var argumentString = GetAndUpdateArgumentString();
        string exeFile = "valreza.MasterDataSyncConsole.exe";

        // Both this check and Process.Start resolve the relative file name against the current
        // working directory.
        if (!File.Exists(exeFile))
        {
          throw new FileNotFoundException($"Die Datei {exeFile} wurde nicht gefunden", exeFile);
        }

        Process.Start(exeFile, argumentString);
      }
      catch (Exception exception)
      {
        // Catches every exception, including a missing password or a missing console executable.
        HandleException(exception, "");
      }
    }

    private string GetAndUpdateArgumentString()
    {
      var arguments = GetArguments();
      // Reached only when GetArguments does not throw; otherwise the preview keeps its previous
      // text.
      argumentsTextBox.Text = arguments;
      return arguments;
    }

    private void UpdateArgumentStringAndReport()
    {
      try
      {
        GetAndUpdateArgumentString();
      }
      catch (OperationCanceledException exception)
      {
        HandleException(exception, "");
      }
    }

    /// <summary>
    /// Checking X and Y in the first list with the default DoNotCloseOnFinish gives /DataToSync="X,
    /// Y" /DoNotCloseOnFinish followed by /DB="..." when a connection exists.
    /// </summary>
    private string GetArguments()
    {
      List<string> arguments = new List<string>();

      if (dataToSyncCheckedListBox.CheckedItems.Count > 0)
      {
        string dataToSyncArg = "/DataToSync=\"";
        for (int index = 0; index < dataToSyncCheckedListBox.CheckedItems.Count; index++)
        {
          string dataToSyncItem = dataToSyncCheckedListBox.CheckedItems[index]?.ToString() ?? "";
          dataToSyncArg += dataToSyncItem;

          // A comma and a space go between items but not after the last, so one checked item
          // yields /DataToSync="X".
          if (index != (dataToSyncCheckedListBox.CheckedItems.Count - 1))
          {
            dataToSyncArg += ", ";
          }
        }
        dataToSyncArg += "\"";
        arguments.Add(dataToSyncArg);
      }

      if (dataNotToSyncCheckedListBox.CheckedItems.Count > 0)
      {
        string dataToSyncArg = "/DataNotToSync=\"";
        for (int index = 0; index < dataNotToSyncCheckedListBox.CheckedItems.Count; index++)
        {
          string dataToSyncItem = dataNotToSyncCheckedListBox.CheckedItems[index]?.ToString() ?? "";
          dataToSyncArg += dataToSyncItem;

          if (index != (dataNotToSyncCheckedListBox.CheckedItems.Count - 1))
          {
            dataToSyncArg += ", ";
          }
        }
        dataToSyncArg += "\"";
        arguments.Add(dataToSyncArg);
      }

      if (!string.IsNullOrWhiteSpace(clientNumbersToSyncTextBox.Text))
      {
        // The text is passed unchanged inside quotes; no splitting or validation happens here.
        arguments.Add("/ClientNumbersToSync=\"" + clientNumbersToSyncTextBox.Text + "\"");
      }

      if (doNotCloseOnFinishCheckBox.Checked)
      {
        arguments.Add("/DoNotCloseOnFinish");
      }

      if (forceSyncCheckBox.Checked)
      {
        arguments.Add("/forceSync");
      }

      if (attachDebuggerCheckBox.Checked)
      {
        arguments.Add("/attachDebugger");
      }

      if (chkOnlyCreateReceiverData.Checked)
      {
        arguments.Add("/OnlyCreateReceiverData");
      }

      if (chkOnlyCreatePersonalAccountData.Checked)
      {
        arguments.Add("/OnlyCreatePersonalAccountData");
      }

      if (chkOnlyCreateGoodsAddressData.Checked)
      {
        arguments.Add("/OnlyCreateGoodsAddressData");
      }

      if (chkOnlyCreateSenderGroups.Checked)
      {
        arguments.Add("/OnlyCreateSenderGroups");
      }

      if (chkOnlyCreateInvoiceAddressData.Checked)
      {
        arguments.Add("/OnlyCreateInvoiceAddressData");
      }

      if (chkOnlySynchronizeOrganizationvalreZaTexts.Checked)
      {
        arguments.Add("/OnlySynchronizeOrganizationvalreZaTexts");
      }

      string connectionString = GetConnectionString();
      if (!string.IsNullOrWhiteSpace(connectionString))
      {
        arguments.Add("/DB=\"" + connectionString + "\"");
      }

      // Arguments are separated by single spaces in the order they were added; with nothing
      // selected and no connection the result is an empty string.
      string allArguments = string.Join(" ", arguments);
      return allArguments;
    }

    private string GetConnectionString()
    {
      IDBConnection dbConnection = dbConnectionControl.DbConnection;
      if (dbConnection == null)
      {
        return string.Empty;
      }

      string server = dbConnection.Server;
      string catalog = dbConnection.Catalog;
      string user = dbConnection.User;
      string password = dbConnection.Password;

      // With server S and catalog C this starts as Data Source=S;Initial Catalog=C;Persist
      // Security Info=True.
      string connectionString = string.Format("Data Source={0};Initial Catalog={1};Persist Security Info=True", server,
        catalog);

      // An empty user selects Integrated Security and any password is ignored; a non-empty user
      // needs a non-blank password.
      if (!string.IsNullOrEmpty(user))
      {
        if (string.IsNullOrWhiteSpace(password))
        {
          // This propagates out of GetArguments to every caller; btnStart_Click and the load and change
          // handlers catch it and report it through HandleException.
          throw new OperationCanceledException("Password is missing!");
        }

        password = new SqlEncryption().EncryptPasswordForSql(password);
        // The SqlEncryption result goes in place of the plain password, giving for user U
        // ...;Password=<encrypted>;User ID=U;.
        connectionString = string.Format("{0};Password={1};User ID={2};", connectionString, password, user);
      }
      else
      {
        connectionString = string.Format("{0};Integrated Security=true;", connectionString);
      }

      return connectionString;
    }

    private void doNotCloseOnFinishCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateArgumentStringAndReport();
    }

    private void clientNumbersToSyncTextBox_TextChanged(object sender, EventArgs e)
    {
      UpdateArgumentStringAndReport();
    }

    private void dataToSyncCheckedListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateArgumentStringAndReport();
    }

    private void dataToSyncCheckedListBox_SelectedValueChanged(object sender, EventArgs e)
    {
      UpdateArgumentStringAndReport();
    }

    private void dataNotToSyncCheckedListBox_SelectedValueChanged(object sender, EventArgs e)
    {
      UpdateArgumentStringAndReport();
    }

    private void dbConnectionControl_ChangedDataConnection(object sender, DataConnectionChangedEventArgs e)
    {
      // Storing the new connection on the control first is what lets GetConnectionString read it
      // during the rebuild that follows.
      dbConnectionControl.DbConnection = (IDBConnection) e.DbConnection;
      UpdateArgumentStringAndReport();
    }
  }
}
