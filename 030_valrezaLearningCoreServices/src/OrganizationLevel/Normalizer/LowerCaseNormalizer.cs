/*
 * Lower-cases a recognition value using the current culture's rules. Null or empty input becomes
 * an empty string, and a lone space passes through unchanged. Equality and hashing rest on one
 * identifier per class, so all instances are equal.
 */
using valreza.Learning.Core.IServices.OrganizationLevel;
using System;

namespace valreza.Learning.Core.Services.OrganizationLevel.Normalizer
{
    public class LowerCaseNormalizer : IRecognitionNormalizer, IEquatable<LowerCaseNormalizer>
    {
        /// <summary>
        /// This identifier is the same for every instance, which gives them all one hash code.
        /// </summary>
        private readonly string ID = "{8C8FDDDF-FE00-4B13-95DB-1DB9EC2556E0}";

        public string Normalize(string value)
        {
            //Falls der Wert null bzw. empty ist, return empty
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            else
            {
                //Ist nur ein Space, dann return
                if (value == RecognitionNormalizationService.SPACE)
                    return value;

                //All Lower
                value = value.ToLower();

                //Return normalized value
                return value;
            }
        }

        /// <summary>
        /// Any two non-null instances compare equal.
        /// </summary>
        public bool Equals(LowerCaseNormalizer other)
        {
            if (other == null)
                return false;
            return this.ID == other.ID;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LowerCaseNormalizer);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
