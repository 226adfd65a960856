/*
 * Holds switches for address recognition; CreateDefault just returns a new instance, so it carries
 * the property initializers: writing to the recognition document is on and ignoring conflicts is
 * off.
 */
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Profiles;
using valreza.Learning.Domain.ValueObjects.Suppliers;

namespace valreza.Learning.Core.IServices.Addresses
{
    public class SenderRecognitionSettings
    {
        public static SenderRecognitionSettings CreateDefault()
        {
            return new SenderRecognitionSettings();
        }

        public bool WriteToRecognitionDocument { get; set; } = true;

        /// <summary>
        /// Only affects Receiver Recognition, not Sender (supplier) recognition yet.
        /// </summary>
        public bool IgnoreConficts { get; set; } = false;
    }
}
