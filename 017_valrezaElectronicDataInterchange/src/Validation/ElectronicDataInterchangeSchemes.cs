/*
 * Holds, as public static string arrays, the embedded-resource names of the XML schema sets for
 * each supported invoice format and profile: ZUGFeRD and Factur-X 1.0, 2.0, 2.1 and 2.2, CII D16B,
 * UBL Invoice 2.1, KSeF FA 2 and 3, and ebInterface 5.0, 6.0 and 6.1. The class has no methods or
 * other state, so a caller picks one array and loads the resources it names. The ZUGFeRD, Factur-X
 * and CII arrays each hold four entries, always in the same order: the root schema, then the
 * qualified, reusable aggregate and unqualified data type schemas. UBL adds seven common schemas
 * after its root, and the KSeF and ebInterface arrays hold only their root. Each string has the
 * form of a manifest resource name, made of a namespace prefix, a dotted folder path and a file
 * name, so it must match an embedded resource exactly.
 */
namespace valreza.ElectronicDataInterchange.Validation
{
    /// <summary>
    ///     Prefixes:
    ///     cii:           = urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100
    ///     rsm:          = urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100
    ///     qdt:            = urn:un:unece:uncefact:data:standard:QualifiedDataType:100
    ///     ram:           = urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100
    ///     udt:            = urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100
    ///     inv            = "http://www.invoice.eu/facturx"
    /// </summary>
    /// <remarks>
    ///     https://www.erechnung.gv.at/erb/erbdez/cii_cius_facturx_zugferd_20_11272018
    /// </remarks>
    public class ElectronicDataInterchangeSchemes
    {
        /////////////////////////////////////////////////////////
        ///
        /// ZUGFeRD 1.0
        /// 
        /////////////////////////////////////////////////////////

        /// <summary>
        ///     FACTUR-X_ZUGFERD_1p0_BASIC_WL.xsd
        ///     Namespace: 
        ///     urn:ferd:invoice:1p0:rsm
        /// </summary>
        public static readonly string[] Zugferd_1_0 =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_1p0.ZUGFeRD1p0.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_1p0.ZUGFeRD1p0_urn_un_unece_uncefact_data_standard_QualifiedDataType_12.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_1p0.ZUGFeRD1p0_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_12.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_1p0.ZUGFeRD1p0_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_15.xsd"
        };

        /// <summary>
        ///     FACTUR-X_ZUGFERD_2p0_MINIMUM.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_0_Minimum_BasicWl =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.BASICWL.zugferd2p0_basicwl.xsd",

            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.BASICWL.zugferd2p0_basicwl_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.BASICWL.zugferd2p0_basicwl_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.BASICWL.zugferd2p0_basicwl_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };


        /// <summary>
        ///     FACTUR-X_ZUGFERD_2p0_EN16931.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_0_Basic_EN16931 =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EN16931.zugferd2p0_en16931.xsd", 
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EN16931.zugferd2p0_en16931_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EN16931.zugferd2p0_en16931_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EN16931.zugferd2p0_en16931_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };



        /// <summary>
        ///     zugferd2p0_extended.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_0_Extended =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EXTENDED.zugferd2p0_extended.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EXTENDED.zugferd2p0_extended_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EXTENDED.zugferd2p0_extended_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_0.EXTENDED.zugferd2p0_extended_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };

        /// <summary>
        ///     FACTUR-X_MINIMUM.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_1_Minimum =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.MINIMUM.FACTUR-X_MINIMUM.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.MINIMUM.FACTUR-X_MINIMUM_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.MINIMUM.FACTUR-X_MINIMUM_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.MINIMUM.FACTUR-X_MINIMUM_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };

        /// <summary>
        ///     FACTUR-X_BASIC-WL.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_1_BasicWl =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC_WL.FACTUR-X_BASIC-WL.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC_WL.FACTUR-X_BASIC-WL_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC_WL.FACTUR-X_BASIC-WL_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC_WL.FACTUR-X_BASIC-WL_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };

        /// <summary>
        ///     FACTUR-X_BASIC.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_1_Basic =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC.FACTUR-X_BASIC.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC.FACTUR-X_BASIC_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC.FACTUR-X_BASIC_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.BASIC.FACTUR-X_BASIC_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };


        /// <summary>
        ///     FACTUR-X_EN16931.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_1_EN16931 =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EN16931.FACTUR-X_EN16931.xsd", 
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EN16931.FACTUR-X_EN16931_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EN16931.FACTUR-X_EN16931_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EN16931.FACTUR-X_EN16931_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };



        /// <summary>
        ///     FACTUR-X_EXTENDED.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_1_Extended =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EXTENDED.FACTUR-X_EXTENDED.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EXTENDED.FACTUR-X_EXTENDED_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EXTENDED.FACTUR-X_EXTENDED_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_1.EXTENDED.FACTUR-X_EXTENDED_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };



        /// <summary>
        ///     FACTUR-X_BASIC.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_2_Basic = 
        { 
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC.FACTUR-X_BASIC.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC.FACTUR-X_BASIC_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC.FACTUR-X_BASIC_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC.FACTUR-X_BASIC_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };


        /// <summary>
        ///     FACTUR-X_BASIC-WL.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_2_BasicWl =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC_WL.FACTUR-X_BASIC-WL.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC_WL.FACTUR-X_BASIC-WL_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC_WL.FACTUR-X_BASIC-WL_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.BASIC_WL.FACTUR-X_BASIC-WL_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };


        /// <summary>
        ///     FACTUR-X_EN16931.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_2_EN16931 =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EN16931.FACTUR-X_EN16931.xsd",

            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EN16931.FACTUR-X_EN16931_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EN16931.FACTUR-X_EN16931_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EN16931.FACTUR-X_EN16931_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };


        /// <summary>
        ///     FACTUR-X_EXTENDED.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100         (rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100            (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100          (udt)              
        /// </summary>
        public static readonly string[] Zugferd_2_2_Extended =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EXTENDED.FACTUR-X_EXTENDED.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EXTENDED.FACTUR-X_EXTENDED_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EXTENDED.FACTUR-X_EXTENDED_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.EXTENDED.FACTUR-X_EXTENDED_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };

        /// <summary>
        ///     FACTUR-X_MINIMUM.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (cii, rsm)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Zugferd_2_2_Minimum =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.MINIMUM.FACTUR-X_MINIMUM.xsd",
        
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.MINIMUM.FACTUR-X_MINIMUM_urn_un_unece_uncefact_data_standard_QualifiedDataType_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.MINIMUM.FACTUR-X_MINIMUM_urn_un_unece_uncefact_data_standard_ReusableAggregateBusinessInformationEntity_100.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.ZUGFeRD_2_2.MINIMUM.FACTUR-X_MINIMUM_urn_un_unece_uncefact_data_standard_UnqualifiedDataType_100.xsd"
        };



        /////////////////////////////////////////////////////////
        ///
        /// CII
        /// 
        /////////////////////////////////////////////////////////

        /// <summary>
        ///     CrossIndustryInvoice_100pD16B.xsd
        ///     Namespace:
        ///     urn:un:unece:uncefact:data:standard:CrossIndustryInvoice:100     (ram, udt)
        ///     urn:un:unece:uncefact:data:standard:QualifiedDataType:100        (qdt)
        ///     urn:un:unece:uncefact:data:standard:ReusableAggregateBusinessInformationEntity:100	(ram)
        ///     urn:un:unece:uncefact:data:standard:UnqualifiedDataType:100      (udt)
        /// </summary>
        public static readonly string[] Cii_100pD16B_XsdFile =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.CII.D16B.CrossIndustryInvoice_100pD16B.xsd",

            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.CII.D16B.CrossIndustryInvoice_QualifiedDataType_100pD16B.xsd", 
            "valreza.ElectronicDataInterchange.Validation.Resources.CII.D16B.CrossIndustryInvoice_ReusableAggregateBusinessInformationEntity_100pD16B.xsd", 
            "valreza.ElectronicDataInterchange.Validation.Resources.CII.D16B.CrossIndustryInvoice_UnqualifiedDataType_100pD16B.xsd"
        };



        /////////////////////////////////////////////////////////
        ///
        /// UBL
        /// 
        /////////////////////////////////////////////////////////

        /// <summary>
        ///     http://docs.oasis-open.org/ubl/os-UBL-2.1/xsd/maindoc/UBL-Invoice-2.1.xsd
        ///     Namespace:
        ///     urn:oasis:names:specification:ubl:schema:xsd:Invoice-2
        /// </summary>
        public static readonly string[] Ubl_Invoice_2_1 =
        {
            // schema xml file name
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.maindoc.UBL-Invoice-2.1.xsd",
            
            // needed schema xml files
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.UBL-CommonAggregateComponents-2.1.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.UBL-CommonBasicComponents-2.1.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.UBL-QualifiedDataTypes-2.1.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.UBL-UnqualifiedDataTypes-2.1.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.UBL-CommonExtensionComponents-2.1.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.UBL-ExtensionContentDataType-2.1.xsd",
            "valreza.ElectronicDataInterchange.Validation.Resources.UBL._2_1.common.CCTS_CCT_SchemaModule-2.1.xsd"
        };


        /////////////////////////////////////////////////////////
        /// 
        /// KSeF
        /// 
        /////////////////////////////////////////////////////////

        public static readonly string[] KSeF_FA_2 =
        {
            "valreza.ElectronicDataInterchange.Validation.Resources.KSeF.FA_2.schemat.xsd"
        };

        /// <summary>
        /// Like KSeF_FA_2 above, this array holds a single entry, which is both the root schema and
        /// the whole set. Code that treats index 0 as the root and the later entries as
        /// dependencies gets an empty dependency list here. Both KSeF resources share the file name
        /// schemat.xsd and differ only in their FA_2 or FA_3 folder segment, so that segment is the
        /// only thing that tells the versions apart.
        /// </summary>
        public static readonly string[] KSeF_FA_3 =
        {
            "valreza.ElectronicDataInterchange.Validation.Resources.KSeF.FA_3.schemat.xsd"
        };


        /////////////////////////////////////////////////////////
        /// 
        /// ebInterface
        /// 
        /////////////////////////////////////////////////////////

        public static readonly string[] EbInterface_5_0 =
        {
            "valreza.ElectronicDataInterchange.Validation.Resources.ebInterface._5_0.Invoice.xsd"           
        };

        /// <summary>
        /// The ebInterface arrays also hold one entry each, but their file names are not uniform:
        /// 6.0 uses invoice-6p0.xsd, while 5.0 and 6.1 use Invoice.xsd. An entry for another
        /// version must therefore be copied from the actual resource name and not derived from a
        /// neighbouring entry.
        /// </summary>
        public static readonly string[] EbInterface_6_0 =
        {
            "valreza.ElectronicDataInterchange.Validation.Resources.ebInterface._6_0.invoice-6p0.xsd"
        };

        /// <summary>
        /// This entry reuses the file name Invoice.xsd from the 5.0 entry. Only the _6_1 folder
        /// segment separates the two, so that segment must be kept whenever this string is edited.
        /// </summary>
        public static readonly string[] EbInterface_6_1 =
        {
            "valreza.ElectronicDataInterchange.Validation.Resources.ebInterface._6_1.Invoice.xsd"
        };
    }
}
