/*
 * Holds descriptive data for one vehicle. FirstRegistration is a non-nullable DateTime, so an
 * unset value reads as DateTime.MinValue, not null.
 */
using System;

namespace valreza.Validation.IRepositories
{
  public class VehicleTransferData
  {
    public string Manufacturer { get; set; }

    public string MainType { get; set; }

    public string SubType { get; set; }

    public string HSN { get; set; }

    public string TSN { get; set; }

    public DateTime FirstRegistration { get; set; }

    public decimal? EngineDisplacement { get; set; }

    public decimal? EnginePerformance { get; set; }

    public string BodyType { get; set; }

    public string FuelType { get; set; }

    public string VIN { get; set; }
  }
}
