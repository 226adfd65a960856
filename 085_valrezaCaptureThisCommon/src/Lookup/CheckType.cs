/*
 * Defines check operators, each member tagged with a display label through CheckTypeAttribute;
 * every label differs from all others, so a label maps back to one member. Numbers are set
 * explicitly and run from 0 to 62 with no gap or repeat. Declaration order is not numeric order,
 * though: ContainsNot = 10 sits between Contains = 5 and StartsWith = 6. Some names differ only by
 * case, such as Equal (2) and equal (33), so name lookups must stay case-sensitive to tell them
 * apart.
 */
using System;

namespace valreza.CaptureThis.Common.Lookup
{
    /// <summary>
    /// Binary serialization stores the underlying number, so an assigned number must not change; a
    /// new member takes the next free value, 63, rather than renumbering others.
    /// </summary>
    [Serializable]
    public enum CheckType
    {
        /// <summary>
        /// [Greater than]
        /// </summary>
        [CheckTypeAttribute("ist größer")]
        Greater = 0,

        /// <summary>
        /// [Greater than or equal to]
        /// </summary>
        [CheckTypeAttribute("ist größer gleich")]
        GreaterEqual = 1,

        /// <summary>
        /// [Equal]
        /// </summary>
        [CheckTypeAttribute("ist gleich")]
        Equal = 2,

        /// <summary>
        /// [Less than]
        /// </summary>
        [CheckTypeAttribute("ist kleiner")]
        Less = 3,

        /// <summary>
        /// [Less than or equal to]
        /// </summary>
        [CheckTypeAttribute("ist kleiner gleich")]
        LessOrEqual = 4,

        /// <summary>
        /// [Contains]
        /// </summary>
        [CheckTypeAttribute("enthält")]
        Contains = 5,

        /// <summary>
        /// [Not contains]
        /// </summary>
        [CheckTypeAttribute("enthält nicht")]
        ContainsNot = 10,

        /// <summary>
        /// [Start with]
        /// </summary>
        [CheckTypeAttribute("startet mit")]
        StartsWith = 6,

        /// <summary>
        /// [Ends with]
        /// </summary>
        [CheckTypeAttribute("endet mit")]
        EndsWith = 7,

        /// <summary>
        /// [Not equal]
        /// </summary>
        [CheckTypeAttribute("ist ungleich")]
        NotEquals = 8,

        /// <summary>
        /// [Regular Expression]
        /// </summary>
        [CheckTypeAttribute("Regulärer Ausdruck")]
        Regex = 9,

        /// <summary>
        /// [Not empty]
        /// </summary>
        [CheckTypeAttribute("ist nicht leer")]
        IsNotEmpty = 11,

        /// <summary>
        /// [Empty]
        /// </summary>
        [CheckTypeAttribute("ist leer")]
        IsEmpty = 12,

        /// <summary>
        /// [Contains the Format]
        /// </summary>
        [CheckTypeAttribute("Format enthalten")]
        Format = 13,

        /// <summary>
        /// [Check]
        /// </summary>
        [CheckTypeAttribute("Prüfung")]
        Custom = 14,

        /// <summary>
        /// [In selection]
        /// </summary>
        [CheckTypeAttribute("in Auswahl")]
        InSelection = 15,

        /// <summary>
        /// [Not in selection]
        /// </summary>
        [CheckTypeAttribute("nicht in Auswahl")]
        NotInSelection = 16,

        /// <summary>
        /// [Unused]
        /// </summary>
        [CheckTypeAttribute("nicht verwendet")]
        Unused = 17,

        /// <summary>
        /// [Check returned]
        /// </summary>
        [CheckTypeAttribute("Prüfung ergab")]
        DidCheckReturn = 18,

        // used by the CI field conditions (136)
        [CheckTypeAttribute("in Werteliste (Mandantenfelder)")]
        ValueListByClientFields = 19,
        /// <summary>
        /// Negated partner of ValueListByClientFields, taking the next number, 20.
        /// </summary>
        [CheckTypeAttribute("nicht in Werteliste (Mandantenfelder)")]
        NotInValueListByClientFields = 20,
        [CheckTypeAttribute("Regulärer Ausdruck aus Liste")]
        RegExIsInListNew = 21,

        /// <summary>
        /// Like (22) and NotLike (23) form a pair with consecutive numbers.
        /// </summary>
        [CheckTypeAttribute("ist wie")]
        Like = 22,
        [CheckTypeAttribute("ist nicht wie")]
        NotLike = 23,
        [CheckTypeAttribute("Feld ist nicht wie")]
        FieldIsNotLike = 24,
        /// <summary>
        /// A separate member from Regex (9); the two keep distinct numbers and labels.
        /// </summary>
        [CheckTypeAttribute("Regulärer Ausdruck ohne Groß-/Kleinschreibung")]
        RegexOrdinalIgnoreCase = 25,
        [CheckTypeAttribute("ist gleich Platzhaltertext")]
        WildcardTextEqual = 26,
        [CheckTypeAttribute("enthält ohne Groß-/Kleinschreibung")]
        ContainsValueNoCase = 27,
        [CheckTypeAttribute("ersetzen")]
        Replace = 28,
        [CheckTypeAttribute("an Position")]
        PointPosition = 29,
        [CheckTypeAttribute("enthalten im Abstand")]
        ContainedInMaxDistance = 30,
        /// <summary>
        /// COMPLEX_CONDITION_TRUE (31) and COMPLEX_CONDITION_FALSE (32) form a pair.
        /// </summary>
        [CheckTypeAttribute("Bedingung erfüllt")]
        COMPLEX_CONDITION_TRUE = 31,
        [CheckTypeAttribute("Bedingung nicht erfüllt")]
        COMPLEX_CONDITION_FALSE = 32,

        // the operators of the custom setting conditions (030 CIService, CustomSettingService), compared by name
        [CheckTypeAttribute("gleich")]
        equal = 33,
        [CheckTypeAttribute("genau")]
        exactly = 34,
        [CheckTypeAttribute("ungleich")]
        unequal = 35,
        [CheckTypeAttribute("außer")]
        except = 36,
        /// <summary>
        /// Differs from Contains (5) only by case; a case-insensitive parse could not tell the two
        /// apart.
        /// </summary>
        [CheckTypeAttribute("enthält Wert")]
        contains = 37,
        /// <summary>
        /// Differs from DoesNotContain (45) only by case, with separate numbers.
        /// </summary>
        [CheckTypeAttribute("enthält Wert nicht")]
        doesnotcontain = 38,
        [CheckTypeAttribute("existiert")]
        exist = 39,
        [CheckTypeAttribute("existiert nicht")]
        notexist = 40,
        /// <summary>
        /// InList (41) and NotInList (42) pair up, apart from InValueList (51) and NotInValueList
        /// (52).
        /// </summary>
        [CheckTypeAttribute("in Liste")]
        InList = 41,
        [CheckTypeAttribute("nicht in Liste")]
        NotInList = 42,
        /// <summary>
        /// EqualTo (43) and NotEqualTo (44) pair up, separate from Equal (2) and NotEquals (8).
        /// </summary>
        [CheckTypeAttribute("ist gleich Wert")]
        EqualTo = 43,
        [CheckTypeAttribute("ist ungleich Wert")]
        NotEqualTo = 44,
        [CheckTypeAttribute("enthält nicht Wert")]
        DoesNotContain = 45,
        /// <summary>
        /// A third regular-expression member besides Regex (9) and RegexOrdinalIgnoreCase (25),
        /// each with its own number and label.
        /// </summary>
        [CheckTypeAttribute("Regulärer Ausdruck (Prüfwert übersetzt)")]
        RegularExpression = 46,
        // used by the version updater (046)
        [CheckTypeAttribute("Text")]
        Text = 47,
        [CheckTypeAttribute("Bedingungsgruppe")]
        CustomConditionSet = 48,
        [CheckTypeAttribute("immer erfolgreich")]
        AlwaysSuccessfulOperation = 49,

        /// <summary>
        /// A value of its own, 50, distinct from Equal (2) and equal (33), so comparing against
        /// Equal does not cover it.
        /// </summary>
        [CheckTypeAttribute("ist gleich ohne Groß-/Kleinschreibung")]
        IsIgnoreCase = 50,
        [CheckTypeAttribute("in Werteliste")]
        InValueList = 51,
        [CheckTypeAttribute("nicht in Werteliste")]
        NotInValueList = 52,
        [CheckTypeAttribute("enthält eines von")]
        ContainsSet = 53,
        [CheckTypeAttribute("enthält keines von")]
        NotContainsSet = 54,
        [CheckTypeAttribute("enthält alle")]
        ContainsAll = 55,
        /// <summary>
        /// Between (56) and NotBetween (57) pair up.
        /// </summary>
        [CheckTypeAttribute("zwischen")]
        Between = 56,
        [CheckTypeAttribute("nicht zwischen")]
        NotBetween = 57,
        /// <summary>
        /// ListOROperator (58) and ListANDOperator (59) are adjacent values.
        /// </summary>
        [CheckTypeAttribute("Liste (oder)")]
        ListOROperator = 58,
        [CheckTypeAttribute("Liste (und)")]
        ListANDOperator = 59,
        [CheckTypeAttribute("ist gleich (eindeutig)")]
        EqualsUnique = 60,
        [CheckTypeAttribute("ist gleich (Reihenfolge)")]
        EqualsSequence = 61,
        /// <summary>
        /// Highest value, 62, and the last member, with no trailing comma; a member added after it
        /// needs a comma here and the number 63.
        /// </summary>
        [CheckTypeAttribute("ist gleich Datenbankwert")]
        DatabaseEqual = 62
    }
}
