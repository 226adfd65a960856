/*
 * Event data holding the deleted field; the constructor keeps the given reference, and Field reads
 * or replaces it.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    public class FieldDeletedEventArgs : EventArgs
    {
        private Field field;

        public Field Field
        {
            get { return field; }
            set { field = value; }
        }

        public FieldDeletedEventArgs(Field field)
        {
            this.field = field;
        }
    }
}
