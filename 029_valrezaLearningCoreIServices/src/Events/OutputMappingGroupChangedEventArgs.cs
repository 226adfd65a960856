/*
 * Carries no data; handlers learn only that the event was raised.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class OutputMappingGroupChangedEventArgs : EventArgs
    {
        public OutputMappingGroupChangedEventArgs()
        {
        }
    }
}
