using CT_Nscale.WrapperClasses;
using System.Linq;

namespace valreza.CaptureThis.Common.Lookup
{
    /// <summary>
    /// Eventhandler for <see cref="LookupAutoTrainingNeedsUserReactionEventHandler" />.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="LookupAutoTrainingNeedsUserReactionEventArgs"/> instance containing the event data.</param>
    public delegate void LookupAutoTrainingNeedsUserReactionEventHandler(
        object sender,
        LookupAutoTrainingNeedsUserReactionEventArgs e);
}
