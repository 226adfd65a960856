/*
 * Event arguments without data; only the raising of the event matters.
 */
using System;
using valreza.SplitThis.Configuration;

namespace valreza.Learning.WinForms.SplitThis
{
    public class MoveUpButtonClickedEventArgs : EventArgs
    {
    }
}
