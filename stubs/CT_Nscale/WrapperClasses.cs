// Stand-in for the namespace CT_Nscale.WrapperClasses of the CT_Nscale wrapper assembly: 085 imports it
// (LookupAutoTrainingNeedsUserReactionEventHandler.cs) but calls none of its members, so it holds no type of use.
namespace CT_Nscale.WrapperClasses
{
    internal static class WrapperClasses
    {
    }
}
