using System;

namespace valreza.CaptureThis.Common.Recognition.LineItems
{
    [Serializable]
    public enum GroupingAction
    {
        /// <summary>
        /// -1 keeps Unknown apart from None (0), which is also the default value.
        /// </summary>
        Unknown = -1,

        //do not group lines
        None = 0,

        //group lines but only value of the first line is used
        UseFirst = 1,

        //group lines by summing up the values of all grouped lines
        Add = 2,
        // the grouping of split bookings (030)
        SplitThrough = 3,
        ByGroupingCriteria = 4,
        // used by the version updater (046)
        Automatic = 5,
        GroupByIndex = 6
    }
}
