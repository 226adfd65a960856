/*
 * Holds one column rule for a table: one or more source column names whose content goes into a
 * single destination column. It also carries a special-character flag and a normalization string
 * for whoever reads the mapping. MappingFactory builds these through the constructor.
 */
namespace valreza.Gutachten
{
    public class ColumnMapping
    {
        private string[] freeformColumn;
        private string captureThisColumn;
		private bool extractSpecialChar;
		private string normalizations;

		/// <summary>
		/// Only the first two arguments are required; when the others are left out, the flag is
		/// false and Normalizations is null.
		/// </summary>
		public ColumnMapping(string[] ffColumns, string ctColumn, bool extractSpecialChar = false, string normalizations = null)
        {
            // The array is kept by reference, so later changes to the caller's array show up in
            // this mapping.
            this.freeformColumn = ffColumns;
            this.captureThisColumn = ctColumn;
            this.ExtractSpecialChar = extractSpecialChar;
            this.Normalizations = normalizations;
        } 

        public string[] FreeFormColumns
        {
            get
            {
                return freeformColumn;
            }

            set
            {
                freeformColumn = value;
            }
        }
        public string CaptureThisColumn
        {
            get
            {
                return captureThisColumn;
            }

            set
            {
                captureThisColumn = value;
            }
        }
        public bool ExtractSpecialChar { get => extractSpecialChar; set => extractSpecialChar = value; }
        public string Normalizations { get => normalizations; set => normalizations = value; }
    }
}
