/*
 * Event data carrying one field, passed to the constructor and exposed through an auto-property
 * with a public setter.
 */
using System;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.Learning.Core.IServices.Events
{
    public class FieldElementControlInitializedEventArgs:EventArgs
    {
        public FieldElementControlInitializedEventArgs(Field field)
        {
            Field = field;
        }

        public Field Field { get; set; }

    }
}
