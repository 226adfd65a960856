namespace valreza.Validation.Core.Input
{
    /// <summary>
    /// Names of vehicle identification fields; None (0) is the default when no field is set.
    /// </summary>
    public enum ValidationInputFieldProperties
    {
        None,
        /// <summary>
        /// Manufacturer sales identification
        /// </summary>
        Manufacturer,
        /// <summary>
        /// Brand sales idendification
        /// </summary>
        DatCode,
        /// <summary>
        /// Name of the car manufacturier
        /// </summary>
        MainType,
        /// <summary>
        /// Identifier for specific car type
        /// </summary>
        SubType,
        /// <summary>
        /// Identified power consumption
        /// </summary>
        Power,
        /// <summary>
        /// Displacement column
        /// </summary>
        Displacement,
        /// <summary>
        /// Basic type of the vehicle
        /// </summary>
        BasicType,
        /// <summary>
        /// Number of vehicle access doors
        /// </summary>
        Doors,
        /// <summary>
        /// type of vehicle fuel
        /// </summary>
        FuelType,
        /// <summary>
        /// Body type of the vehicle
        /// </summary>
        CarBody,
        /// <summary>
        /// Manufacturer identification fieldname
        /// </summary>
        HSN,
        /// <summary>
        /// identification fieldname for the type model
        /// </summary>
        TSN
    }
}
