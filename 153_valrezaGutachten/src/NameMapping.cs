/*
 * Pairs a source field name with a destination name and carries per-field options: a doctype
 * filter, a calculation-page preference, a minimum length and a normalization string.
 * MappingFactory sets these through object initializers.
 */
namespace valreza.Gutachten
{
    public class NameMapping
    {
        private string sourceName;
        private string destinationName;
        /// <summary>
        /// Starts as true, so any mapping that doesn't set it keeps the flag on. In MappingFactory
        /// only the Gutachter and vehicle-data fields turn it off.
        /// </summary>
        private bool _preferCalculationPage = true;
        private string classificationDoctype;
        private int minlength;
        private string normalizations;

        public string SourceName { get => sourceName; set => sourceName = value; }
        public string DestinationName { get => destinationName; set => destinationName = value; }

        public bool PreferCalculationPage
        {
            get
            {
                return _preferCalculationPage;
            }

            set
            {
                _preferCalculationPage = value;
            }
        }

		public string ClassificationDoctype { get => classificationDoctype; set => classificationDoctype = value; }
		public int Minlength { get => minlength; set => minlength = value; }
		public string Normalizations { get => normalizations; set => normalizations = value; }
	}
}
