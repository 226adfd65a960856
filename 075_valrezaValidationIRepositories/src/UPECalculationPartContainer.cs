/*
 * Keeps one part's number and price, an optional database price, an optional UPE and a UPERatio
 * under a RowId.
 */
using System;

namespace valreza.Validation.IRepositories
{
 public class UPECalculationPartContainer
 {
  public Guid RowId { get; set; }

  public string PartNumber { get; set; }

  public decimal PartPrice { get; set; }

  public decimal? PartPriceFromDatabase { get; set; }

  public decimal? UPE { get; set; }
  public decimal UPERatio { get; set; }
 }
}
