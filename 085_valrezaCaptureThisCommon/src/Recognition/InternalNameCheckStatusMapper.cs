/*
 * Defines the check status strings and ranks them, so the worst status can be picked from a set of
 * value rows or strings. The ranking in StatesToCheckFromBadToGood drives both GetWorst overloads.
 * IsOK, IsNOK and IsAmountNOK each classify a single status, either by exact match or by its _OK,
 * _NOK or WRONG_ affix. GetAllInternalNames lazily caches the names that the base class collects
 * for this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
  [Obsolete("Use InternalNameSimpleCheckStatusMapper")]
  public class InternalNameCheckStatusMapper : InternalNameBase
  {

    public const string OK = "OK";
    public const string NOK = "NOK";
    public const string OKorNOK = "?";
    public const string EMPTY = "";

    public const string NUMBER_EMPTY = "NUMBER_EMPTY";
    public const string NUMBER_NOK = "NUMBER_NOK";
    public const string NUMBER_OK = "NUMBER_OK";
    public const string AMOUNT_OK = "AMOUNT_OK";
    public const string AMOUNT_NOK = "AMOUNT_NOK";
    public const string AMOUNT_TO_LOW = "AMOUNT_TO_LOW";
    public const string AMOUNT_TO_HIGH = "AMOUNT_TO_HIGH";
    public const string WRONG_SENDER = "WRONG_SENDER";
    public const string WRONG_DATE = "WRONG_DATE";
    public const string WRONG_QUANTITY = "WRONG_QUANTITY";
    public const string LOCKED_BY_REFERENCE = "LOCKED_BY_REFERENCE";


    /// <summary>
    /// Filled by the first call that finds it empty. Every call then returns the same list
    /// instance, so a change a caller makes to it shows up in later calls.
    /// </summary>
    static readonly List<string> _allInternalNames = new List<string>();
    public static List<string> GetAllInternalNames()
    {
      if (_allInternalNames.Count == 0)
      {
        var list = GetAllInternalNames(typeof(InternalNameCheckStatusMapper));
        _allInternalNames.AddRange(list);
      }
      return _allInternalNames;
    }

    public static IValueRow GetWorst(List<IValueRow> valueRows)
    {
      // Walks the ranking worst first and returns the first row whose Key equals that state. For
      // example, rows keyed NUMBER_OK and WRONG_DATE yield the WRONG_DATE row. An empty list, or
      // rows whose keys are not in the ranking, yield null.
      if (valueRows.Any())
      {
        string[] statesToCheckFromBadToGood = StatesToCheckFromBadToGood();

        foreach (var stateToCheck in statesToCheckFromBadToGood)
        {
          var match = valueRows.FirstOrDefault(x => x.Key == stateToCheck);
          if (match != null) return match;
        }
      }
      return null;
    }

    public static string GetWorst(List<string> valueRows)
    {
      // The no-match result equals EMPTY, which also ranks worst. A caller therefore cannot tell
      // an empty status in the list apart from a list with no known status.
      string emptyResult = "";
      string[] statesToCheckFromBadToGood = StatesToCheckFromBadToGood();

      foreach (var stateToCheck in statesToCheckFromBadToGood)
      {
        if (valueRows.Contains(stateToCheck)) return stateToCheck;
      }
      return emptyResult;
    }

    /// <summary>
    /// Ranked worst first. EMPTY comes before NOK, so a missing check outranks a failed one.
    /// Example: for NUMBER_OK and AMOUNT_NOK the result is AMOUNT_NOK, because it is listed earlier.
    /// </summary>
    static string[] StatesToCheckFromBadToGood()
    {
      var statesToCheckFromBadToGood = new[] {
          EMPTY, NOK, NUMBER_NOK, NUMBER_EMPTY, AMOUNT_NOK, AMOUNT_TO_HIGH, AMOUNT_TO_LOW, LOCKED_BY_REFERENCE
        , WRONG_SENDER, WRONG_DATE, WRONG_QUANTITY, NUMBER_OK, AMOUNT_OK, OK
      };
      return statesToCheckFromBadToGood;
    }

    public static bool IsAmountNOK(string value)
    {
      switch (value)
      {
        case AMOUNT_NOK:
        case AMOUNT_TO_HIGH:
        case AMOUNT_TO_LOW:
          return true;
        default:
          return false;
      }
    }

    public static bool? IsOK(string value)
    {
      // AMOUNT_OK and NUMBER_OK are matched before the blank check. After that, suffix and prefix
      // decide: WRONG_DATE gives false, while AMOUNT_TO_LOW fits no rule and gives null.
      // IsAmountNOK handles the AMOUNT_TO_ cases.
      if (value == InternalNameCheckStatusMapper.AMOUNT_OK) return true;
      if (value == InternalNameCheckStatusMapper.NUMBER_OK) return true;

      if (string.IsNullOrWhiteSpace(value)) return null;
      if (value.EndsWith("_OK")) return true;
      if (value.EndsWith("_NOK")) return false;
      if (value.StartsWith("WRONG_")) return false;

      return null;
    }

    public static bool? IsNOK(string value)
    {
      // IsOK runs first so that the exact OK statuses are settled there. A null or blank value
      // then returns null, and the remaining rules mirror IsOK with the results flipped.
      var isOk = InternalNameCheckStatusMapper.IsOK(value);
      if (isOk == true) return false;

      if (string.IsNullOrWhiteSpace(value)) return null;

      if (value.EndsWith("_OK")) return false;
      if (value.EndsWith("_NOK")) return true;
      if (value.StartsWith("WRONG_")) return true;

      return null;
    }

    public static bool IsOK(IValueRow valueRow)
    {
      // A null row counts as not OK. Only the keys OK, AMOUNT_OK and NUMBER_OK count as OK here,
      // with no suffix matching as in the string overload.
      if (valueRow == null) return false;
      switch (valueRow.Key)
      {
        case InternalNameCheckStatusMapper.OK:
        case InternalNameCheckStatusMapper.AMOUNT_OK:
        case InternalNameCheckStatusMapper.NUMBER_OK:
          return true;

      }
      return false;
    }

  }
}
