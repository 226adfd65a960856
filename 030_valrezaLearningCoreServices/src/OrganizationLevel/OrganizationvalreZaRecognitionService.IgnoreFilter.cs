/*
 * Removes receiver-recognition match results whose organizational unit keys, at levels 2 through
 * 7, appear in ignore lists read from the profile's custom settings. The filter runs as six stages
 * in fixed order, each working on what the previous stage kept. Before each stage removes
 * anything, it logs the keys it is about to drop together with that stage's input list. Results
 * for any other recognition target pass through untouched.
 */
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.OrganizationLevel
{
  public partial class OrganizationvalreZaRecognitionService : valreza.Learning.Core.IServices.OrganizationLevel.IOrganizationvalreZaRecognitionService
  {
    #region ...methods... ---------------------------------------------

    #region ...methods... ---------------------------------------------

    #region ...private... ---------------------------------------------

    #region ...processing... ------------------------------------------

    #region ...special results filtering... ---------------------------

    /// <summary>
    /// Returns a list that keeps the original order of the surviving results. For a non-receiver
    /// target, the caller gets back the very same list instance it passed in.
    /// </summary>
    private valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaMatchResultList FilterResultsByCustomSettingIgnore(valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaMatchResultList matchResultList, valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaRecognitionTarget recognitionTarget)
    {
      // Ignore settings only apply to receiver recognition, so other targets skip all six lookups
      // and the logging.
      if (recognitionTarget != Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaRecognitionTarget.Receiver)
      {
        return matchResultList;
      }

      // On the receiver path the result is always a new list, so the caller's input is never
      // modified.
      valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaMatchResultList filteredMatchResults = new Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaMatchResultList();
      // Works on a copy, so the later reassignments never touch the caller's list.
      List<Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaMatchResult> matchResultsToFilter = matchResultList.ToList();

      // Each stage reads its ignore values fresh from the profile, and matching is an exact
      // Contains on the key. For example, with level 2 keys A, B, C and an ignore list of {B},
      // only the results with A and C go on to the level 3 stage.
      var level2ToIgnore = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level2Units_ToIgnore);
      if (matchResultsToFilter.Any(r => level2ToIgnore.Contains(r.OrganizationalUnit2Key)))
      {
        // Holds one entry per matching result, so a key shared by several results appears several
        // times in the message.
        var filteredOUs = matchResultsToFilter.Where(r => level2ToIgnore.Contains(r.OrganizationalUnit2Key)).Select(r => r.OrganizationalUnit2Key).ToArray();
        var customSetting = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level2Units_ToIgnore;
        var filterInfoMessage = $"{_messagePrefix}, heraus gefilterte Schlüssel durch '{customSetting}': {string.Join(", ", filteredOUs)}";
        // Logs the full list before removal, so the entry includes the results that are about to
        // be dropped.
        LogResults(filterInfoMessage, matchResultsToFilter, "Info");
      }
      // Filters from the original input rather than the copy. This gives the same elements,
      // because the copy was taken unchanged.
      matchResultsToFilter = matchResultList.Where(r => !level2ToIgnore.Contains(r.OrganizationalUnit2Key)).ToList();

      var level3ToIgnore = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnore);
      // From here on, each stage checks only what earlier stages kept. A result already dropped at
      // level 2 is never reported again at a deeper level.
      if (matchResultsToFilter.Any(r => level3ToIgnore.Contains(r.OrganizationalUnit3Key)))
      {
        var filteredOUs = matchResultsToFilter.Where(r => level3ToIgnore.Contains(r.OrganizationalUnit3Key)).Select(r => r.OrganizationalUnit3Key).ToArray();
        var customSetting = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnore;
        var filterInfoMessage = $"{_messagePrefix}, heraus gefilterte Schlüssel durch '{customSetting}': {string.Join(", ", filteredOUs)}";
        LogResults(filterInfoMessage, matchResultsToFilter, "Info");
      }
      // Same pattern for level 3: log first, then remove, so the log always reflects the list
      // before this stage removed anything.
      matchResultsToFilter = matchResultsToFilter.Where(r => !level3ToIgnore.Contains(r.OrganizationalUnit3Key)).ToList();

      var level4ToIgnore = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level4Units_ToIgnore);
      if (matchResultsToFilter.Any(r => level4ToIgnore.Contains(r.OrganizationalUnit4Key)))
      {
        var filteredOUs = matchResultsToFilter.Where(r => level4ToIgnore.Contains(r.OrganizationalUnit4Key)).Select(r => r.OrganizationalUnit4Key).ToArray();
        var customSetting = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level4Units_ToIgnore;
        var filterInfoMessage = $"{_messagePrefix}, heraus gefilterte Schlüssel durch '{customSetting}': {string.Join(", ", filteredOUs)}";
        LogResults(filterInfoMessage, matchResultsToFilter, "Info");
      }
      // Level 4 removal follows its own log entry in the same way.
      matchResultsToFilter = matchResultsToFilter.Where(r => !level4ToIgnore.Contains(r.OrganizationalUnit4Key)).ToList();

      var level5ToIgnore = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level5Units_ToIgnore);
      if (matchResultsToFilter.Any(r => level5ToIgnore.Contains(r.OrganizationalUnit5Key)))
      {
        var filteredOUs = matchResultsToFilter.Where(r => level5ToIgnore.Contains(r.OrganizationalUnit5Key)).Select(r => r.OrganizationalUnit5Key).ToArray();
        var customSetting = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level5Units_ToIgnore;
        var filterInfoMessage = $"{_messagePrefix}, heraus gefilterte Schlüssel durch '{customSetting}': {string.Join(", ", filteredOUs)}";
        LogResults(filterInfoMessage, matchResultsToFilter, "Info");
      }
      // Level 5 removal, again applied only to the results that survived levels 2 to 4.
      matchResultsToFilter = matchResultsToFilter.Where(r => !level5ToIgnore.Contains(r.OrganizationalUnit5Key)).ToList();

      var level6ToIgnore = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level6Units_ToIgnore);

      if (matchResultsToFilter.Any(r => level6ToIgnore.Contains(r.OrganizationalUnit6Key)))
      {
        var filteredOUs = matchResultsToFilter.Where(r => level6ToIgnore.Contains(r.OrganizationalUnit6Key)).Select(r => r.OrganizationalUnit6Key).ToArray();
        var customSetting = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level6Units_ToIgnore;
        var filterInfoMessage = $"{_messagePrefix}, heraus gefilterte Schlüssel durch '{customSetting}': {string.Join(", ", filteredOUs)}";
        LogResults(filterInfoMessage, matchResultsToFilter, "Info");
      }
      // Level 6 removal. Like the other stages, it writes no log entry when nothing matches.
      matchResultsToFilter = matchResultsToFilter.Where(r => !level6ToIgnore.Contains(r.OrganizationalUnit6Key)).ToList();

      var level7ToIgnore = _container.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level7Units_ToIgnore);

      if (matchResultsToFilter.Any(r => level7ToIgnore.Contains(r.OrganizationalUnit7Key)))
      {
        var filteredOUs = matchResultsToFilter.Where(r => level7ToIgnore.Contains(r.OrganizationalUnit7Key)).Select(r => r.OrganizationalUnit7Key).ToArray();
        var customSetting = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level7Units_ToIgnore;
        var filterInfoMessage = $"{_messagePrefix}, heraus gefilterte Schlüssel durch '{customSetting}': {string.Join(", ", filteredOUs)}";
        LogResults(filterInfoMessage, matchResultsToFilter, "Info");
      }
      // The last stage. Whatever remains has passed every ignore list.
      matchResultsToFilter = matchResultsToFilter.Where(r => !level7ToIgnore.Contains(r.OrganizationalUnit7Key)).ToList();
      // An empty input, or one where everything was ignored, yields an empty but non-null list.
      filteredMatchResults.AddRange(matchResultsToFilter);
      return filteredMatchResults;
    }

    #endregion ...special results filtering...

    #endregion ...processing...

    #endregion ...private...

    #endregion ...methods...

    #endregion ...methods...
  }
}
