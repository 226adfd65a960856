/*
 * Compares two string-to-string dictionaries and reports which keys were added, removed or changed
 * in value, either as a structured result or as German text lines. Compare copies both inputs into
 * fresh maps that use the chosen key comparer. It then walks the new map to find additions and
 * changes, and walks the old map to find removals.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace valreza.CaptureThis.Common.Tools
{
  public sealed class DictionaryDiffResult
  {
      public Dictionary<string, string> Added { get; } = new Dictionary<string, string>();
      public Dictionary<string, string> Removed { get; } = new Dictionary<string, string>();
      public List<ChangedEntry> Changed { get; } = new List<ChangedEntry>();


      /// <summary>
      /// True when any of the three collections has an entry. CompareDictionaries uses it to return
      /// an empty string for identical input.
      /// </summary>
      public bool HasChanges => (Added.Count > 0) || (Removed.Count > 0) || (Changed.Count > 0);

      public sealed class ChangedEntry
      {
        public string Key { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
      }
    }

  public static class DictionaryDiff
  {
      /// <summary>
      /// Calls Compare with ordinal keys, untrimmed values and ordinal value comparison. It lists
      /// additions first, then removals, then changes, one per line.
      /// </summary>
      public static string CompareDictionaries(Dictionary<string, string> customSettingsNew, Dictionary<string, string> customSettingsPrev)
      {
        var sb = new StringBuilder();
        var result = DictionaryDiff.Compare(customSettingsNew, customSettingsPrev);
        if (!result.HasChanges)
        {
          return "";
        }
        foreach (var kv in result.Added)
          sb.AppendLine($"Hinzugefügt: {kv.Key} = '{kv.Value}'");
        foreach (var kv in result.Removed)
          sb.AppendLine($"Entfernt: {kv.Key} alt: '{kv.Value}'");
        foreach (var ch in result.Changed)
          sb.AppendLine($"Geändert: {ch.Key} alt: '{ch.OldValue}'  neu: '{ch.NewValue}'");
        var text = sb.ToString();
        return text;
      }
    public static DictionaryDiffResult Compare(
      IDictionary<string, string> newDict,
      IDictionary<string, string> prevDict,
      StringComparer keyComparer = null,
      bool trimValues = false,
      StringComparison valueComparison = StringComparison.Ordinal)
    {
      if (keyComparer == null) keyComparer = StringComparer.Ordinal;

      // Create tolerant internal dictionaries
      var newMap = new Dictionary<string, string>(keyComparer);
      // With a case-insensitive comparer, keys such as Name and name collapse into one entry that
      // keeps the value seen last.
      var prevMap = new Dictionary<string, string>(keyComparer);

      // A null dictionary counts as empty, so a null previous dictionary reports every new key as
      // added.
      if (newDict != null)
      {
        foreach (var kv in newDict)
        {
          // Allow duplicates => last one wins
          newMap[kv.Key] = kv.Value;
        }
      }

      if (prevDict != null)
      {
        foreach (var kv in prevDict)
        {
          prevMap[kv.Key] = kv.Value;
        }
      }

      var result = new DictionaryDiffResult();

      // Added and Changed
      foreach (var kv in newMap)
      {
        var key = kv.Key;
        var newVal = NormalizeValue(kv.Value, trimValues);

        string oldVal;
        if (!prevMap.TryGetValue(key, out oldVal))
        {
          result.Added[key] = newVal;
          continue;
        }

        var oldVal2 = NormalizeValue(oldVal, trimValues);

        // Both sides are normalized the same way before comparing. With trimValues true, 'a ' and
        // 'a' are equal and produce no change, and two null values are also equal.
        if (!StringEquals(oldVal2, newVal, valueComparison))
        {
          result.Changed.Add(new DictionaryDiffResult.ChangedEntry
          {
            Key = key,
            OldValue = oldVal2,
            NewValue = newVal
          });
        }
      }

      // Removed
      foreach (var kv in prevMap)
      {
        var key = kv.Key;
        // The lookup goes through newMap, so it uses the same key comparer as the added and
        // changed pass.
        if (!newMap.ContainsKey(key))
        {
          var oldVal = NormalizeValue(kv.Value, trimValues);
          result.Removed[key] = oldVal;
        }
      }

      return result;
    }

    private static string NormalizeValue(string value, bool trim)
    {
      if (value == null) return null;
      return trim ? value.Trim() : value;
    }

    private static bool StringEquals(string a, string b, StringComparison comparison)
    {
      return string.Equals(a, b, comparison);
    }
  }
}
