/*
 * A list of FieldValueTimeSeriesData items that also carries the archive id, barcode and creation
 * source it was built for, plus the local time it was created.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Reports {
  public class FieldValueTimeSeriesDataList : List<FieldValueTimeSeriesData> {
    public Guid ArchiveId { get; }
    public string Barcode { get; }
    /// <summary>
    /// Read from the local clock once, when the instance is built; the constructor leaves it alone,
    /// so it marks when the list was made.
    /// </summary>
    public DateTime OverallDateTime { get; } = DateTime.Now;
    public string CreationSource { get; set; }

    public FieldValueTimeSeriesDataList(Guid archiveId, string barcode, string creationSource) {
      ArchiveId = archiveId;
      Barcode = barcode;
      CreationSource = creationSource;
    }
  }
}
