namespace valreza.CaptureThis.Common.Recognition
{
    using System.Collections.Generic;

    /// <summary>
    /// Kinds of line in a table; three separate orderings exist for different purposes, and they
    /// disagree on where Data and Headline fall.
    /// </summary>
    public class InternalNameLineItemTypeMapper : InternalNameBase
    {
        public const string Start = "Start";
        public const string Headline = "Headline";
        public const string BlockData = "BlockData";
        public const string Data = "Data";
        public const string BlockSum = "BlockSum";
        public const string Footer = "Footer";
        public const string End = "End";
        public const string MixedDefaultLineItemType = "MixedDefaultLineItemType";
        public const string Undefined = "Undefined";

        // Für die Performance
        static readonly List<string> _allInternalNames = new List<string>();

        // Alle statischen Nutzungsklassen holen 
        public static List<string> GetAllInternalNames ()
        {
            // The cache is filled on first use only and shared by all callers.
            if (_allInternalNames.Count == 0)
            {
                // Falls noch nicht befüllt
                var allInternalsOfType = GetAllInternalNames(typeof(InternalNameLineItemTypeMapper));
                _allInternalNames.AddRange(allInternalsOfType);
            }

            return _allInternalNames;
        }


        /// <summary>
        /// Order in document layout: Start 10 through End 70 in steps of ten;
        /// MixedDefaultLineItemType, Undefined and unknown names get 0 and sort before Start.
        /// </summary>
        public static int GetSortIndex (string typeInternalName)
        {
            switch (typeInternalName)
            {
                case Start:
                    return 10;
                case Headline:
                    return 20;
                case BlockData:
                    return 30;
                case Data:
                    return 40;
                case BlockSum:
                    return 50;
                case Footer:
                    return 60;
                case End:
                    return 70;

                default:
                    return 0;
            }
        }


        /// <summary>
        /// Order shown to users puts the data kinds first (BlockData 10, Data 20, BlockSum 30) and
        /// Start and End last.
        /// </summary>
        public static int GetSortIndexForUser (string typeInternalName)
        {
            switch (typeInternalName)
            {
                case BlockData:
                    return 10;
                case Data:
                    return 20;
                case BlockSum:
                    return 30;
                case Headline:
                    return 40;
                case Footer:
                    return 50;
                case Start:
                    return 60;
                case End:
                    return 70;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Every known kind except Data counts as a helper; MixedDefaultLineItemType, Undefined and
        /// unknown names do not.
        /// </summary>
        public static bool IsHelper (string typeInternalName)
        {
            switch (typeInternalName)
            {
                case BlockData:
                    return true;
                case BlockSum:
                    return true;
                case Headline:
                    return true;
                case Footer:
                    return true;
                case Start:
                    return true;
                case End:
                    return true;
                case Data:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Von 10 sortiert für welche Lineitems geprüft werden soll, zuerst Start, dann Headlines usw. Start hat Vorrang vor allen Daten, deswegen maximale Nummer.
        /// </summary>
        /// <param name="typeInternalName"></param>
        /// <returns></returns>
        static int GetSortIndexForRecognition (string typeInternalName)
        {
            // Data gets 99 so that every other kind outranks it when several match the same line.
            switch (typeInternalName)
            {
                case Start:
                    return 10;
                case Headline:
                    return 20;
                case BlockData:
                    return 30;
                case BlockSum:
                    return 40;
                case Footer:
                    return 50;
                case End:
                    return 60;
                case Data:
                    return 99;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Vergleicht zwei Typen und sagt welcher zuerst erkannt werden soll, wenn beide in der selben Zeile erkannt werden.
        /// Beispielsweise ist der Start eines Blocks wertiger als die Daten in einer Zeile, da wir bei manchen Bestellungsrechnungen
        /// keine Dance-Line haben, sondern von Start merken, dass wir eine neue Order haben.
        /// </summary>
        /// <param name="obj1InternalNameOfLineItemType"></param>
        /// <param name="obj2InternalNameOfLineItemType"></param>
        /// <returns>Größer als null wenn der erste größer ist als der letzte, kleiner als null wenn der letzte größer ist als der erste, null wenn sie gleich sind. 
        /// Alles auf basis von GetSortIndexForRecognition().</returns>
        public static int CompareForRecognitionSortOnSameLine (string obj1InternalNameOfLineItemType, string obj2InternalNameOfLineItemType)
        {
            // Equal names, and null or blank on either side, count as equal, so a blank never wins
            // or loses against another kind.
            if (obj1InternalNameOfLineItemType == obj2InternalNameOfLineItemType)
                return 0;
            if (string.IsNullOrWhiteSpace(obj1InternalNameOfLineItemType))
                return 0;
            if (string.IsNullOrWhiteSpace(obj2InternalNameOfLineItemType))
                return 0;

            var aSort = GetSortIndexForRecognition(obj1InternalNameOfLineItemType);
            var bSort = GetSortIndexForRecognition(obj2InternalNameOfLineItemType);

            // The sign is inverted: the lower recognition index comes first. Start (10) against
            // Data (99) gives -1, so Start sorts ahead of Data.
            if (aSort > bSort)
                return -1;
            if (aSort < bSort)
                return 1;

            // Two different names with the same index, such as two unknown names both at 0,
            // compare equal.
            return 0;
        }

        /// <summary>
        /// Start, Headline, Footer and End are global; the block kinds and Data are not.
        /// </summary>
        public static bool IsGlobalLineItemType (string internalNameOfLineItemType)
        {
            switch (internalNameOfLineItemType)
            {
                case Start:
                    return true;
                case Headline:
                    return true;
                case Footer:
                    return true;
                case End:
                    return true;
                default:
                    return false;
            }
        }
    }
}
