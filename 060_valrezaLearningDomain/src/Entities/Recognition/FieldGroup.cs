using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// Represents a group of field with the same name.
    /// </summary>
    public class FieldGroup : EntityBase
    {
        private string name;

        /// <summary>
        /// The list is not created here, so LinkedFields is null until it is assigned.
        /// </summary>
        private List<Field> linkedFields;

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        public string Name
        {
            get { return this.name; }

            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the linked fields.
        /// </summary>
        public List<Field> LinkedFields
        {
            get { return this.linkedFields; }

            set { this.linkedFields = value; }
        }

        /// <summary>
        /// Returns the field group name.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Returns null when no name has been set.
            return this.name;
        }
    }
}
