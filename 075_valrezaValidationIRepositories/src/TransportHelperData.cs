/*
 * Holds one Transporthilfsmittelnummer record linked to a job, with an optional ValueRow
 * reference. It keeps sender numbers, MandantNo, KonnosementsnummerIntern and an optional
 * LeistungVon to LeistungBis date range.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.Validation.IRepositories
{
    public class TransportHelperData
    {
        public TransportHelperData() : this(null) { }

        public TransportHelperData(ValueRow valueRow)
        {
            ValueRow = valueRow;
        }

        public string Transporthilfsmittelnummer { get; set; }

        public string JobNumber { get; set; }
  
        public string MandantNo { get; set; }

        public string SenderNumber { get; set; }

        public string SenderNumber2 { get; set; }

        public string KonnosementsnummerIntern { get; set; }

        /// <summary>
        /// Both dates are nullable and are not checked against each other, so LeistungVon can be
        /// set without LeistungBis, or after it.
        /// </summary>
        public DateTime? LeistungVon { get; set; }

        public DateTime? LeistungBis{ get; set; }

        public IValueRow ValueRow { get; set; }

        public override string ToString()
        {
            return
              $"Transporthilfsmittelnummer: {Transporthilfsmittelnummer}, JobNumber: {JobNumber}";
        }
    }
}
