/*
 * Enumerates the origins of a car selection, where Unknown is zero, the default.
 */
namespace valreza.CompletionV2.WinForm.Controls;

public enum CarSelectionSource
{
    Unknown = 0,

    Recognition = 1,

    Completion = 2,

    Ranking = 3,

    Manual = 4,
}
