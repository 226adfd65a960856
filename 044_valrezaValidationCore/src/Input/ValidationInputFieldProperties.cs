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
        TSN,
        // used by the recognition engine (106)
        BodyType = 1300,
        CarBasicType1 = 1301,
        CarBodyType = 1302,
        CarDoors = 1303,
        CarEngineDisp = 1304,
        CarFuelType = 1305,
        CarKeyNumberManufacturer = 1306,
        CarManufacturer = 1307,
        CarModelPower = 1308,
        CarSubType = 1309,
        CarTypeKeyNumber = 1310,
        DATECode = 1311,
        DateCode = 1312,
        EngineDisplacement = 1313,
        EnginePerformance = 1314,
        ManufacturerKeyNo = 1315,
        ManufacturerModel = 1316,
        SenderNumber2 = 1317,
        TypeKeyNo = 1318
    }
}
