/*
 * Event data with a single Cancel flag, false until a handler sets it.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class FileLoadingNeedUserReactionEventArgs : EventArgs
    {
        public bool Cancel { get; set; }

    }
}
