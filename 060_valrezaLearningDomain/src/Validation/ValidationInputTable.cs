using System;
using System.Linq;
using valreza.CaptureThis.Common.Recognition;
namespace valreza.Learning.Domain.Validation
{
    /// <summary>
    /// Implements a validation input table 
    /// </summary>
    public class ValidationInputTable : IEquatable<ValidationInputTable>
    {
        /// <summary>
        /// Shared mutable instance: adding rows or changing the name here changes it for every user
        /// of Empty.
        /// </summary>
        public static ValidationInputTable Empty = new ValidationInputTable() { Name = string.Empty, Rows = new ValidationInputRowList() };

        private RecognitionSource _recognitionSource;

        private int? _revision = null;
        Guid _identity;

        public bool Equals(ValidationInputTable other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Rows are compared with List equality, which is reference equality, so two tables
            // with equal but separate row lists are not equal.
            return Equals(Rows, other.Rows) && string.Equals(Name, other.Name, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ValidationInputTable);
        }

        public override int GetHashCode()
        {
            // Hash is built from the same members as Equals, Rows by reference and Name by ordinal
            // value; changing Name while the table is a dictionary key loses it.
            return ((Rows != null ? Rows.GetHashCode() : 0) * 397) ^ (Name != null ? Name.GetHashCode() : 0);
        }

        public ValidationInputRowList Rows { get; private set; }

        public string Name { get; set; }

        /// <summary>
        /// True if any of the Rows of this ValidationInputTable has the property 'RowValuesChanged'.
        /// </summary>
        public bool TableValuesChanged
        {
            get { return Rows.Any(v => v.RowValuesChanged); }
        }

        /// <summary>
        /// True if any of the Rows of this ValidationInputTable has the property 'RowStatesChanged'.
        /// </summary>
        public bool TableStatesChanged
        {
            get { return Rows.Any(v => v.RowStatesChanged); }
        }

        public int? Revision
        {
            get { return _revision; }
            set { _revision = value; }
        }

        public RecognitionSource RecognitionSource
        {
            get { return _recognitionSource; }
            set { _recognitionSource = value; }
        }
        

        /// <summary>
        /// Create a new ValidationInputTable with the given rows and name.
        /// </summary>
        /// <param name="rows"> The rows of the ValidationInputTable; an empty list if null.</param>
        /// <param name="name"> The name of the ValidationInputTable.</param>
        public ValidationInputTable(ValidationInputRowList rows, string name)
        {
            Name = name;
            // Rows is never null after construction, so the members below can use it without
            // checks.
            Rows = rows ?? new ValidationInputRowList();
        }

        public ValidationInputTable(string name)
            : this(null, name)
        {

        }

        public ValidationInputTable()
            : this(null, null)
        {
        }

        public ValidationInputTable(ValidationInputRowList rows)
            : this(rows, null)
        {

        }
        /// <summary>
        /// Performs a Deep Copy of the ValidationInputTable including its rows.
        /// </summary>
        public ValidationInputTable DeepCopy()
        {
            // Revision is not carried over, so the copy starts with a null revision.
            ValidationInputTable copy = new ValidationInputTable();
            copy.Name = this.Name;
            // The copy keeps the same Identity, so it still refers to the same table as the
            // source.
            copy.Identity = this.Identity;
            copy.RecognitionSource = this.RecognitionSource;

            foreach (ValidationInputRow row in Rows)
            {
                copy.Rows.Add(row.DeepCopy());
            }
            return copy;
            
        }


        public Guid Identity
        {
            get { return _identity; }
            set { _identity = value; }
        }

        /// <summary>
        /// Retrieves the number of ValidationInputFields in all rows of this ValidationInputTable without null values.
        /// </summary>
        public int GetSafeFieldCount()
        {
            return Rows.Sum(validationInputRow => validationInputRow.GetSafeFieldCount());
        }

        public override string ToString()
        {
            return string.Format("Name: {0}, Rows: {1}", this.Name, this.Rows.Count);
        }
    }
}
