using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.CaptureThis.Common.Lookup;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using valreza.AF.Common.IoC_Kernel;
using Ninject;

namespace valreza.Learning.Core.IServices.CaptureIntelligence
{
  public abstract class CustomSettingActionBase : ICustomSettingAction
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(CustomSettingActionBase));

    /// <summary>
    /// Execute the action for a special result, could array from action configure object
    /// </summary>
    /// <param name="container">document packet container</param>
    /// <param name="customSetting">definition for this action</param>
    /// <param name="customSettingAction">the action (with config string)</param>
    /// <param name="internalResult">result (of the check before)</param>
    /// <returns>List from CustomSettingReaction for the where is, what to do if positiv and what not</returns>
    public abstract CustomSettingReaction Run(DocumentContainer container, CustomSetting customSetting, CustomSettingAction customSettingAction,
        InternalCustomSettingsResult internalResult);

    public abstract string GetTextForDataTable(Dictionary<int, string> fieldDisplayNames, CustomSettingAction action);

    /// <summary>
    /// Is the Action active in the ronfiguration (for GUI in Properties)
    /// </summary>
    /// <param name="customSetting"></param>
    /// <returns></returns>
    public virtual bool IsActive(CustomSetting customSetting)
    {
      // Defaults to inactive; subclasses that show in the properties GUI must override.
      return false;
    }

    /// <summary>
    /// Write the action and his config to the customsettings
    /// </summary>
    /// <param name="customSetting">customsettings for writing to</param>
    /// <param name="config">config object</param>
    /// <param name="checkValue">only execute if tis string is inside the checked result</param>
    /// <param name="rule">rule name</param>
    /// <param name="action">action to write</param>
    public virtual void WriteActionToSetting(CustomSetting customSetting, string config, string checkValue, string rule, CustomSettingAction action)
    {
      // Contains guards against adding the same action twice when an existing action is rewritten;
      // its fields are overwritten in place either way.
      if (!customSetting.Actions.Contains(action))
        customSetting.Actions.Add(action);

      action.CheckValue = checkValue;
      action.RuleName = rule;
      action.Settings = config;
      // The assembly-qualified name of the concrete subclass is stored so the action type can be
      // resolved again from the setting.
      action.TypeName = this.GetType().AssemblyQualifiedName;
    }

    public virtual object GetConfigObjectForControl(CustomSetting customSetting, CustomSettingAction action)
    {
      // By default the raw config string itself is handed to the control.
      return action.Settings;
    }

    public virtual void ClearFromSetting(CustomSetting customSetting, CustomSettingAction action)
    {
      // TypeName and Settings are cleared before removal, so a caller still holding the action
      // sees it as unconfigured.
      action.TypeName = null;
      action.Settings = null;
      customSetting.Actions.Remove(action);
    }

    public virtual void UpdatePossibleActions(List<CustomSettingsActionMapper> possibleMapper, CustomSettingAction currentAction, CustomSetting customSetting, Profile profile)
    {
    }

    /// <summary>
    /// What to do if
    /// </summary>
    /// <param name="currentAction">CustomSettingAction</param>
    /// <param name="customSetting"></param>
    /// <param name="profile"></param>
    /// <returns>Liste the the possible Rules (Check if...)</returns>
    public virtual List<string> GetPossibleRules(CustomSettingAction currentAction, CustomSetting customSetting, Profile profile)
    {
      // return list from possible rule types
      var rules = new List<string>();
      // By default only the "did check return" rule is offered; subclasses override to add more.
      rules.Add(CheckType.DidCheckReturn.GetTranslatedName());

      return rules;
    }

    public virtual bool IsRelevantType(Type type)
    {
      // Exact type comparison: a subclass of this action does not count as relevant.
      return this.GetType() == type;
    }

    /// <summary>
    /// Complete text for this Action to print in GUI
    /// </summary>
    /// <param name="settings"></param>
    /// <returns></returns>
    public virtual string GetText(string settings)
    {
      // For example, an action class named "Foo" with settings "x" displays as "Foo x".
      return this.GetType().Name + " " + settings;
    }

    /// <summary>
    /// List of possibiliti to appear in actions dropdown
    /// </summary>
    /// <param name="currentAction"></param>
    /// <param name="customSetting"></param>
    /// <param name="profile"></param>
    /// <returns></returns>
    public virtual List<string> GetPossibleValuesForDropDown(CustomSettingAction currentAction, CustomSetting customSetting, Profile profile)
    {
      // An empty list means the action offers no dropdown values.
      return new List<string>();
    }


    /// <summary>
    /// Take only one entry in the log
    /// </summary>
    /// <param name="message"></param>
    /// <param name="container"></param>
    /// <param name="messageParameter"></param>
    /// <param name="logEntryType"></param>
    public void WriteLog(string message, DocumentContainer container, string[] messageParameter = null, string logEntryType = "Info")
    {
      // Unlike the protected overload, this one passes message, type and parameters through
      // unchanged and writes even when the barcode is empty.
      if (container == null)
        throw new ArgumentNullException(nameof(container));

      var barcode = container.Barcode;
      var documentId = container.Header.DocumentId.ToString();

      var stationName = GetStationName(container);

      // The log service is resolved from the Ninject kernel on every call rather than injected.
      var logService = Kernel.Instance.Get<ILogService>();
      logService.Insert(documentId, message, barcode, logEntryType, EnvironmentTools.UserName, stationName, messageParameter);
    }

    private static string GetStationName(DocumentContainer container)
    {
      string stationName;
      // Statistic mode takes precedence over the manager mode when choosing the station name.
      if (container.IsStatisticMode)
        stationName = "Statistik";
      else
        stationName = LogServiceStationNames.GetStationNameByManagerMode(container.Mode);
      return stationName;
    }

    protected void WriteLog(string message, DocumentContainer container, string[] messageParameter = null, string logEntryType = "Info",
        string documentIssueClass = null, string documentResolveAction = null)
    {
      if (container == null)
        throw new ArgumentNullException(nameof(container));

      var barcode = container.Barcode;
      var documentId = container.Header.DocumentId.ToString();

      var stationName = GetStationName(container);

      // A blank message is replaced by the translation key for an empty text, so the stored entry
      // is never blank.
      if (String.IsNullOrWhiteSpace(message))
        message = TranslationKeys.Leer;
      if (String.IsNullOrWhiteSpace(logEntryType))
        logEntryType = "Info";

      if (string.IsNullOrEmpty(documentResolveAction))
        documentResolveAction = "";

      // A null or empty parameter array becomes a single empty string, so the insert always
      // receives at least one parameter.
      if (messageParameter == null || messageParameter.Length == 0)
        messageParameter = new string[] { "" };

      // REMARK: Failed with null value in SQL-Select
      if (string.IsNullOrEmpty(documentIssueClass))
        documentIssueClass = "";


      // Only a container with a barcode is written to the log service; without one the message
      // goes to the local logger alone and no processing log entry is stored.
      if (!String.IsNullOrWhiteSpace(barcode))
      {
        _log.InfoFormat("{0}: {1}", barcode, message);
        // The message is trimmed after the local log line is written, so only the stored entry
        // loses surrounding whitespace.
        message = message.Trim();
        
        var logService = Kernel.Instance.Get<ILogService>();
        logService.Insert(documentId, message, barcode, logEntryType, EnvironmentTools.UserName, stationName, messageParameter, documentIssueClass,
            documentResolveAction);
        return;
      }

      if (!String.IsNullOrWhiteSpace(documentId))
      {
        _log.InfoFormat("{0}: {1}", documentId, message);
        return;
      }

      _log.InfoFormat("???: {1}", message);
    }
  }
}
