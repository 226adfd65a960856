/*
 * Event data holding the field that was created; the constructor stores it, and Field can read or
 * replace it.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    public class FieldCreatedEventArgs : EventArgs
    {
        private Field field;

        public Field Field
        {
            get { return field; }
            set { field = value; }
        }

        public FieldCreatedEventArgs(Field field)
        {
            this.field = field;
        }
    }
}
