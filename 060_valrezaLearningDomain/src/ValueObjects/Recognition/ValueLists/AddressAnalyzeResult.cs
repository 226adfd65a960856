
/*
 * Records how well an address candidate matched, with three levels each for name, city and zip
 * plus a country flag, and folds them into one Score. Setting a stronger level to true also sets
 * the weaker ones: full implies start, and start implies part. So NameFound, CityFound and
 * ZipFound are true whenever any level of that part was hit. Score counts only the strongest level
 * of each part. Any name hit therefore outweighs any city hit, and any city hit outweighs any zip
 * hit.
 */
namespace valreza.Learning.Domain.ValueObjects.Recognition.ValueLists
{
    public class AddressAnalyzeResult
    {
        private bool _fullNameFound;
        private bool _nameStartFound;
        private bool _fullCityFound;
        private bool _cityStartFound;
        private bool _fullZipFound;
        private bool _zipStartFound;

        public bool FullNameFound
        {
            get { return _fullNameFound; }
            set
            {
                // Setting false clears only this flag; NameStartFound and NamePartFound keep
                // whatever they were set to before.
                _fullNameFound = value;
                if (_fullNameFound)
                {
                    NameStartFound = true;
                }
            }
        }

        public bool NameStartFound
        {
            get { return _nameStartFound; }
            set
            {
                // This cascades on, so FullNameFound = true leaves all three name flags true.
                _nameStartFound = value;
                if(_nameStartFound) NamePartFound = true;
            }
        }

        public bool NamePartFound { get; set; }

        public bool NameFound
        {
            get { return FullNameFound || NameStartFound || NamePartFound; }
        }

        public bool FullCityFound
        {
            get { return _fullCityFound; }
            set
            {
                _fullCityFound = value;
                if (_fullCityFound) CityStartFound = true;
            }
        }

        public bool CityStartFound
        {
            get { return _cityStartFound; }
            set
            {
                _cityStartFound = value;
                if(_cityStartFound) CityPartFound = true;
            }
        }

        public bool CityPartFound { get; set; }

        public bool CityFound
        {
            get { return FullCityFound || CityStartFound || CityPartFound; }
        }

        public bool FullZipFound
        {
            get { return _fullZipFound; }
            set
            {
                _fullZipFound = value;
                if (_fullZipFound) ZipStartFound = true;
            }
        }

        public bool ZipStartFound
        {
            get { return _zipStartFound; }
            set
            {
                _zipStartFound = value;
                if(_zipStartFound) ZipPartFound = true;
            }
        }

        public bool ZipPartFound { get; set; }

        public bool ZipFound
        {
            get { return FullZipFound || ZipStartFound || ZipPartFound; }
        }

        public bool CountryFound { get; set; }

        /// <summary>
        /// The else-if chains let each part add only its highest level. For example, a full name, a
        /// city start and the country give 90 + 50 + 5 = 145, and the maximum is 90 + 60 + 30 + 5 =
        /// 185.
        /// </summary>
        public int Score
        {
            get
            {
                var score = 0;
                if (FullNameFound)
                {
                    score += 90;
                }
                else if (NameStartFound)
                {
                    score += 80;
                }
                else if (NamePartFound)
                {
                    score += 70;
                }

                if (FullCityFound)
                {
                    score += 60;
                }
                else if (CityStartFound)
                {
                    score += 50;
                }
                else if (CityPartFound)
                {
                    score += 40;
                }

                if (FullZipFound)
                {
                    score += 30;
                }
                else if (ZipStartFound)
                {
                    score += 20;
                }
                else if (ZipPartFound)
                {
                    score += 10;
                }

                // Country has a single level and adds the smallest weight, so it only breaks ties
                // between otherwise equal candidates.
                if (CountryFound)
                {
                    score += 5;
                }

                return score;
            }
        }

        /// <summary>
        /// This reports the combined flags per part, not the individual levels or the Score.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: {0}, Zip: {1}, City: {2}, CountryFound: {3}", NameFound, ZipFound, CityFound, CountryFound);
        }
    }
}
