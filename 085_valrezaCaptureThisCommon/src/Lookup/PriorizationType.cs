/*
 * Four moves, Up to Bottom (0 to 3), plus Unknown = -1; later members only alias them.
 */
namespace valreza.CaptureThis.Common.Lookup
{
    public enum PriorizationType
    {
        Unknown = -1,
        Up = 0,
        Down = 1,
        Top = 2,
        Bottom = 3,
        UpOnePosition = Up,
        Above = Up,
        DownOnePosition = Down,
        Belove = Down,
        Firstly = Top,
        Last = Bottom
    }
}
