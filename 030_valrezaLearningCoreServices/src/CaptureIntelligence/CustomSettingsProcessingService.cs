/*
 * Runs the configured rules (custom settings) for a processing event and step against one
 * document, and returns the reaction of the first rule action that does something.
 * RunCustomSettings opens a unit of work and resolves the profile with GetProfile. It then calls
 * RunSettings twice: first with rules looked up under the document id as ArchiveId, then with
 * rules looked up under an empty container. RunSettings filters the rules, orders each rule's
 * conditions with PriorizeConditions, and prepares each condition with InitCondition before
 * checking it. If no reaction results, a None reaction is returned, and for post-recognition the
 * missing dark-processing rules are logged as document issues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.CaptureIntelligence;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.ServiceBase;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Workflow.Core;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using Ninject;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
  /// <summary>
  /// Runs custom-setting rules as an ICustomSettingProcessor, using the unit of work and service
  /// factory from ServiceBase.
  /// </summary>
  public class CustomSettingsProcessingService : valreza.Learning.Core.ServiceBase.ServiceBase, ICustomSettingProcessor
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(CustomSettingsProcessingService));

    /// <summary>
    /// Returns the first effective reaction, so archive-specific rules win over global ones.
    /// Otherwise it returns a None reaction with NextStep -1. The unit of work is committed on
    /// every return path.
    /// </summary>
    public CustomSettingReaction RunCustomSettings(string eventName, int processingStep,
      DocumentContainer documentContainer)
    {
      _log.InfoFormat("RunCustomSettings for: '{0}'", eventName);
      using (var uow = CreateUnitOfWork())
      {
        // GetProfile may write the default profile's name into the document header, so that change
        // is part of this call's work.
        var profile = GetProfile(documentContainer, uow);

        // These three flags only feed the post-recognition issue logging at the end.
        bool noCustomSettingRulesDefined = false;
        bool darkProcessingDisabled = false;
        int filteredSettingsCount = 0;

        var service = ServiceFactory.Get<ICIService>(uow);
        CiDbContentContainer ciDbContentContainer = new CiDbContentContainer
          {ArchiveId = documentContainer.Header.DocumentId.ToString()};
        var settings = service.GetCustomSettings(ciDbContentContainer, false, processingStep, eventName);
        if (settings != null && settings.Any())
        {
          noCustomSettingRulesDefined = false;
          // filteredSettingsCount is overwritten by the second RunSettings call when global rules
          // exist, so the later checks see the count from the last run.
          var settingReaction = RunSettings(documentContainer, service, settings, profile, out filteredSettingsCount);
          if (settingReaction != null)
          {
            // The commit comes before the return so that changes made by the executed action in
            // this unit of work are kept.
            uow.Commit();
            return settingReaction; // eine Regel wurde bereits ausgeführt
          }
        }
        else
        {
          noCustomSettingRulesDefined = true;
        }

        var logService = ServiceFactory.Get<ILogService>();
        var ciDbContentContainerGlobal = new CiDbContentContainer();
        var settings2 = service.GetCustomSettings(ciDbContentContainerGlobal, false, processingStep, eventName);
        if (settings2 != null && settings2.Any())
        {
          noCustomSettingRulesDefined = false;
          // Logs how many global rules are checked, then times the run for the follow-up log
          // entry.
          logService.WriteLog(documentContainer, TranslationKeys.Es_werden_p0_Regeln_geprueft, "Debug"
            , new[] {settings2.Count.ToString()}, null, null);
          Stopwatch sw = new Stopwatch();
          sw.Start();
          var settingReaction = RunSettings(documentContainer, service, settings2, profile, out filteredSettingsCount);
          sw.Stop();
          // The duration's decimal comma is replaced by a point before it goes into the translated
          // message.
          logService.WriteLog(documentContainer, TranslationKeys.Es_wurden_p0_Regeln_p1_gefiltert_p2_verarbeitet,
            "Debug",
            new[]
            {
              settings2.Count.ToString(),
              filteredSettingsCount.ToString(),
              HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed).Replace(',', '.')
            }, null, null);
          if (settingReaction != null)
          {
            uow.Commit();
            return settingReaction; // eine Regel wurde bereits ausgeführt
          }

          // Dark processing is marked as disabled only when global rules gave no reaction, the
          // document cannot process dark, and the export source is not "Volldurchlauf".
          if (!documentContainer.CanProcessDark &&
              !documentContainer.DocumentExportSource.Equals("Volldurchlauf"))
          {
            darkProcessingDisabled = true;
          }
        }
        else
        {
          // With no global rules, the flag depends only on the archive lookup. If archive rules
          // existed but none reacted, the flag stays false.
          noCustomSettingRulesDefined = settings == null || !settings.Any();
        }

        uow.Commit();

        // This is the fallback result when no rule produced a reaction.
        var settingReaction3 = new CustomSettingReaction {NextStep = -1, ReactionType = CustomSettingReactionType.None};

        // PreExport and PreDocumentLoading add nothing to the fallback reaction.
        if (eventName == CustomSettingEventNameConstants.PreExport)
        {
        }
        else if (eventName == CustomSettingEventNameConstants.PreDocumentLoading)
        {
        }
        else if (eventName == CustomSettingEventNameConstants.PostRecognition)
        {
          // Example: archive rules filter to 2 but none react, and there are no global rules: the
          // flag is false and the count is 2, so no error is logged. With no rules at all, the
          // flag is true and the error issue is written.
          if (noCustomSettingRulesDefined || filteredSettingsCount == 0)
          {
            settingReaction3.NoCustomSettingRulesDefined = noCustomSettingRulesDefined;
            logService.WriteLog(
              documentContainer,
              TranslationKeys.PostProcessing_CanNotProcessDark3,
              "Error", null, "AE",
              DocumentIssueConstants.AE_ResolveAction_1);
          }

          // This warning is only written when rules did pass the filter but the document itself
          // was not allowed to process dark.
          if (darkProcessingDisabled && filteredSettingsCount > 0)
          {
            logService.WriteLog(
              documentContainer,
              TranslationKeys.PostProcessing_CanNotProcessDark2,
              "Warning", null, "AE",
              DocumentIssueConstants.AE_ResolveAction_2);
          }
        }

        return settingReaction3;
      }
    }

    /// <summary>
    /// A blank assigned name falls back to the default profile, and that name is stored back on the
    /// header so later steps use the same profile.
    /// </summary>
    private Profile GetProfile(DocumentContainer documentContainer, IUnitOfWork uow)
    {
      var profileService = ServiceFactory.Get<IProfileService>(uow);

      string profileName = documentContainer.Header.AssignedProfileName;
      Profile profile = null;
      if (string.IsNullOrWhiteSpace(profileName))
      {
        profile = profileService.GetDefaultProfile();
        documentContainer.Header.AssignedProfileName = profile.Name;
      }
      else
      {
        profile = profileService.GetByName(profileName);
      }

      return profile;
    }

    /// <summary>
    /// Evaluates the filtered rules in order. It returns the first action reaction that is not a
    /// no-op, or null if no rule reacted or breakOnFirstMatch stopped the loop. The out count is
    /// the number of rules that passed filtering.
    /// </summary>
    private CustomSettingReaction RunSettings(DocumentContainer documentContainer, ICIService ciService,
      List<CustomSetting> settings, Profile profile, out int filteredSettingsCount)
    {
      // Zeroed first so that callers see 0 on both early exits.
      filteredSettingsCount = 0;
      if (settings == null || !settings.Any())
      {
        _log.InfoFormat("No Settings available!");
        return null;
      }

      var prefilterClientSender = profile.GetCustomSettingValue(
        ProfileCustomSettingConstants.CUSTOMSETTINGS_PREFILTER_CLIENT_SENDER, false);
      var filteredSettings = ciService.GetCustomSettingsToRun(settings, documentContainer, prefilterClientSender);
      if (filteredSettings == null || !filteredSettings.Any())
      {
        _log.Info("No Settings to run!");
        return null;
      }

      _log.InfoFormat("Settings to run: {0}", filteredSettings.Count);
      filteredSettingsCount = filteredSettings.Count;
      // Checking all conditions defaults to true only when at most one rule passed the filter.
      // Example: 1 rule gives true and 3 rules give false, unless the profile sets a value.
      var checkAllConditions =
        profile.GetCustomSettingValue(ProfileCustomSettingConstants.CUSTOMSETTINGS_CHECK_ALL_CONDITIONS,
          filteredSettingsCount <= 1);
      var breakOnFirstMatch =
        profile.GetCustomSettingValue(ProfileCustomSettingConstants.CUSTOMSETTINGS_BREAK_ON_FIRST_MATCH, false);

      Stopwatch sw = new Stopwatch();
      sw.Start();
      // Holds the elapsed time at which the last fully matched rule finished. It is used to
      // estimate how much time breakOnFirstMatch could have saved.
      long finishedMs = 0;
      foreach (var customSetting in filteredSettings)
      {
        if (!customSetting.IsActive)
        {
          continue;
        }

        // This result object is shared by all conditions and actions of one rule, so conditions
        // can pass data on to the actions.
        var commonResult = new InternalCustomSettingsResult();

        if (customSetting.Conditions == null)
        {
          continue;
        }

        // An exception inside one rule is logged, and the loop continues with the next rule.
        try
        {
          bool conditionsOk = true;
          var sortedfieldConditions = PriorizeConditions(customSetting);

          foreach (var condition in sortedfieldConditions)
          {
            var conditionAction = ciService.GetCustomSettingCondition(condition.TypeName);
            // A condition with no registered handler is skipped and does not make the rule fail.
            if (conditionAction == null)
            {
              _log.ErrorFormat("ICustomSettingCondition for {0} is null", condition);
              continue;
            }

            var conditionOk = false;
            // Initialisation must come before CheckCondition so the condition sees the current
            // document, profile and rule.
            InitCondition(documentContainer, profile, conditionAction, customSetting);
            conditionOk = conditionAction.CheckCondition(documentContainer, condition, commonResult);
            // The result is a running AND. With checkAllConditions the remaining conditions still
            // run after a failure, but the rule stays unmatched.
            conditionsOk = conditionOk && conditionsOk;
            // The description string is built only when debug logging is on, to avoid the
            // concatenation otherwise.
            var condToString = _log.IsDebugEnabled
              ? condition.RuleName + condition.Operator.ToString()
                                       + condition.CheckValue
                                       + condition.Settings
              : null;

            if (!conditionOk)
            {
              if (_log.IsDebugEnabled) _log.DebugFormat("{0} fehlgeschlagen!", condToString);
              if (checkAllConditions)
              {
                continue;
              }
              else
              {
                break;
              }
            }

            if (_log.IsDebugEnabled) _log.DebugFormat("{0} erfüllt!", condToString);
          }

          if (conditionsOk)
          {
            if (customSetting.Actions != null && customSetting.Actions.Count > 0)
            {
              _log.InfoFormat("Actions für {0} werden ausgeführt!", customSetting);
              foreach (var action in customSetting.Actions)
              {
                var actionAction = ciService.GetCustomSettingAction(action.TypeName);
                if (actionAction == null)
                {
                  _log.ErrorFormat("No Action for {0} (Null)", action.TypeName);
                  continue;
                }

                var result = actionAction.Run(documentContainer, customSetting, action, commonResult);
                if (result == null)
                {
                  _log.WarnFormat("No CustomSettingReaction for {0}", action.TypeName);
                  continue;
                }

                // A None reaction with NextStep at or below 0 counts as a no-op, and the next
                // action of the rule is tried.
                if (result.ReactionType == CustomSettingReactionType.None &&
                    result.NextStep <= 0)
                {
                  continue;
                }

                if (customSetting.Actions.Count > 1)
                {
                  _log.WarnFormat("More than one action at {0}!", customSetting);
                }

                _log.InfoFormat("Executed: {0}", result);
                // The first effective reaction ends the evaluation of all remaining actions and
                // rules.
                return result;
              }
            }
            else
            {
              _log.WarnFormat("Keine Actions für {0} definiert!", customSetting);
            }

            // bei Treffer abbrechen?
            if (breakOnFirstMatch)
            {
              _log.InfoFormat(string.Format("{0}=true -> break on first match! {1} after {2}ms",
                ProfileCustomSettingConstants.CUSTOMSETTINGS_BREAK_ON_FIRST_MATCH, customSetting, sw.ElapsedMilliseconds));
              // A matched rule whose actions gave no effective reaction still stops the loop here,
              // returning null.
              return null;
            }

            finishedMs = sw.ElapsedMilliseconds;
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }

      sw.Stop();
      if (finishedMs > 0)
      {
        // Integer division truncates to whole seconds. Example: 40000 ms total and finishedMs
        // 20000 gives 20 s, which is over 15, so the hint is logged. If no rule matched,
        // finishedMs stays 0 and no hint appears.
        var savedTimeS = (sw.ElapsedMilliseconds - finishedMs) / 1000;
        if (savedTimeS > 15)
        {
          _log.InfoFormatOrConsole(string.Format("Set {0}=true to save {1} Seconds",
            ProfileCustomSettingConstants.CUSTOMSETTINGS_BREAK_ON_FIRST_MATCH, savedTimeS));
        }
      }

      return null;
    }

    /// <summary>
    /// Orders conditions in this sequence: FieldConditions on the listed priority fields, in list
    /// order; then the other FieldConditions; then DarkProcessingByStatistic, TableCondition and
    /// LineItem; then the rest. Each check uses TypeName.Contains, so one condition can fall into
    /// several groups.
    /// </summary>
    private IList<CustomSettingCondition> PriorizeConditions(CustomSetting customSetting)
    {
      var sortedfieldConditions = new List<CustomSettingCondition>();

      // Zuerst die FieldCondition (Erkennung und Export - order after other priorities
      var highPrioConditions = customSetting.Conditions
        .Where(x => x.TypeName.Contains("FieldCondition")).ToList();
      if (highPrioConditions.Any())
      {
        var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        var priorityFieldNames = new[]
        {
          "CompanyOrganizationvalreZa2",
          "CompanyOrganizationvalreZa3",
          "ExternalClientNumber",
          "SenderGroup",
          "SupplierRefId",
          "PersonalAccount",
          "SubDoctype"
        };
        foreach (var fieldname in priorityFieldNames)
        {
          // A field name that is not found gives an empty id and is skipped.
          var fieldId = fieldService.GetFieldByInternalName(fieldname)?.Id.ToString() ?? "";
          if (string.IsNullOrWhiteSpace(fieldId))
          {
            continue;
          }

          // Only the first condition per priority field is taken here; any further ones are added
          // by the loop below.
          var sortedFieldCondition =
            highPrioConditions.FirstOrDefault(x => x.Settings == fieldId);
          if (sortedFieldCondition != null)
          {
            sortedfieldConditions.Add(sortedFieldCondition);
          }
        }

        foreach (var field in highPrioConditions)
        {
          if (!sortedfieldConditions.Contains(field))
          {
            sortedfieldConditions.Add(field);
          }
        }
      }

      // Next check DarkProcessing and TableCondition
      var midprioConditions = customSetting.Conditions
        .Where(x => x.TypeName.Contains("DarkProcessingByStatistic")).ToList();
      if (midprioConditions.Any())
        sortedfieldConditions.AddRange(midprioConditions);
      var highPrio2Conditions = customSetting.Conditions
        .Where(x => x.TypeName.Contains("TableCondition")).ToList();
      if (highPrio2Conditions.Any())
        sortedfieldConditions.AddRange(highPrio2Conditions);

      var lowPrioConditions = customSetting.Conditions
        .Where(x => x.TypeName.Contains("LineItem")).ToList();
      if (lowPrioConditions.Any())
        sortedfieldConditions.AddRange(lowPrioConditions);
      // Then add all the other
      var otherConditions = customSetting.Conditions
        .Where(x => !sortedfieldConditions.Contains(x)).ToList();
      if (otherConditions.Any())
        sortedfieldConditions.AddRange(otherConditions);

      // The count differs when a type name matches more than one group and the condition is added
      // twice. This is logged, and the list is still returned as built.
      if (customSetting.Conditions.Count != sortedfieldConditions.Count)
      {
        var errmsg = string.Format("Erwartete Anzahl an Regel-Bedingungen für den auto. Export ist nicht korrekt.");
        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(errmsg);
        _log.Error(errmsg);
      }

      return sortedfieldConditions;
    }

    /// <summary>
    /// Only conditions deriving from CustomSettingConditionBase receive the document, profile and
    /// rule. Other condition types are checked without this setup.
    /// </summary>
    private static void InitCondition(DocumentContainer documentContainer, Profile profile,
      Core.IServices.CaptureIntelligence.ICustomSettingCondition customSettingCondition,
      CustomSetting customSetting)
    {
      if (customSettingCondition is CustomSettingConditionBase customSettingBase)
      {
        customSettingBase.InitCondition(documentContainer);
        customSettingBase.Profile = profile;
        customSettingBase.CustomSetting = customSetting;
      }
    }
  }
}
