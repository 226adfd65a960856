/*
 * General event data wrapping a single field, set by the constructor and settable afterwards.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    public class FieldEventArgs : EventArgs
    {
        public Field Field { get; set; }

        public FieldEventArgs(Field field)
        {
            Field = field;
        }
    }
}
