/*
 * Empty event data: raising the event is the whole message.
 */
using System;

namespace valreza.Learning.Core.IServices.Events
{
    public class OutputMappingChangedEventArgs : EventArgs
    {
        public OutputMappingChangedEventArgs()
        {
        }
    }
}
