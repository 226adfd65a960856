/*
 * File filter mod carrying a maximum count, with the fixed name MaxCount, which ToString also
 * returns.
 */
namespace valreza.Learning.Domain.ValueObjects.Files.FileLoading
{
    public class MaxCountFileFilterMod : IFileFilterMod
    {
        public string Name
        {
            get
            {
                return "MaxCount";
            }
        }

        private bool active = true;
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public FileLoadingModType modType
        {
            get
            {
                return FileLoadingModType.MaxCount;
            }
        }


        private int maxCount;
        public int MaxCount
        {
            get { return maxCount; }
            set { maxCount = value; }
        }

        /// <summary>
        /// The constructor overrides the field initializer, so every new instance starts inactive
        /// with MaxCount 15 and takes effect only after Active is set to true.
        /// </summary>
        public MaxCountFileFilterMod()
        {
            active = false;
            maxCount = 15;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
