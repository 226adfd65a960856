/*
 * Holds the reference data of one job as head data from the ERP, keyed by its
 * Transporthilfsmittelnummer. It also carries job, mandant and sender numbers, optional
 * LeistungVon and LeistungBis dates, and the IValueRow passed to its constructor.
 */
using System;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.Validation.FactualCheck
{
    /// <summary>
    /// Reference of a job to a transport helper (Transporthilfsmittel); its Key is the transport helper
    /// number.
    /// </summary>
    public class JobReferenceData : HeadDataFromERP
    {
        /// <summary>
        /// Only the value row is set here; all other properties start out null.
        /// </summary>
        public JobReferenceData(IValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        /// <summary>
        /// Key has no storage of its own: reading or writing it reads or writes
        /// Transporthilfsmittelnummer, so the two always hold the same value.
        /// </summary>
        public override string Key
        {
            get { return Transporthilfsmittelnummer; }
            set { Transporthilfsmittelnummer = value; }
        }

        public string Transporthilfsmittelnummer { get; set; }
        public string JobNumber { get; set; }
        public string MandantNo { get; set; }
        public string SenderNumber { get; set; }
        public string SenderNumber2 { get; set; }
        public DateTime? LeistungVon { get; set; }
        public DateTime? LeistungBis { get; set; }
        public string KonnosementsnummerIntern { get; set; }
        public IValueRow ValueRow { get; set; }
    }
}
