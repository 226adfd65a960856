/*
 * Outcome of SplitThisProfile.CompareToComparisonResult: Equal gives the overall verdict, and the
 * other flags mark which aspect differed. Each flag defaults to false; the comparer starts Equal
 * at true and clears it on any difference.
 */
namespace valreza.SplitThis.Configuration
{
    public class ProfileComparisonResult
    {
        private bool equal;

        public bool Equal
        {
            get { return equal; }
            set { equal = value; }
        }
        private bool nameDiffers;

        public bool NameDiffers
        {
            get { return nameDiffers; }
            set { nameDiffers = value; }
        }


        private bool _linkedFieldsDiffers;

        public bool LinkedFieldsDiffers
        {
            get { return _linkedFieldsDiffers; }
            set { _linkedFieldsDiffers = value; }
        }


    }
}
