/*
 * Actions a line-item check can yield; None comes first, so it is this enum's default value 0.
 */
namespace valreza.CaptureThis.Common.LineItems
{
    public enum LineItemCheckAction
    {
        None,
        MergeWithOtherData,
        CannotTrain,
        AddToMergingDict,
        AddToNewSet,
        LeaveItAlone,
        NoConflict,
        RequestUser
    }
}
