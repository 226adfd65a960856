/*
 * Event signature raised when a keyword check needs a user's reaction.
 */
namespace valreza.CaptureThis.Common.Training
{
    public delegate void KeywordCheckNeedsUserReactionEventHandler(object sender, KeywordCheckNeedsUserReactionEventArgs e);
}
