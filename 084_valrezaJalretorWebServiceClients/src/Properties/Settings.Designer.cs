namespace valreza.Jalretor.WebServiceClients.Properties {
    // The default addresses of the Jalretor web services (the same paths as 062's settings of its web-service example).
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS7Balance/CaValueService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorCaValue_CaValueService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorCaValue_CaValueService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1accng/ExchangeRate.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorExchangeRate_ExchangeRateService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorExchangeRate_ExchangeRateService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3IIB/IIBTransListService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorIIBTransList_IIBTransListService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorIIBTransList_IIBTransListService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3IIB/IIBTransactionService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorIIBTransactionService_IIBTransactionService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorIIBTransactionService_IIBTransactionService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3Dun/LawCaseService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorLawCase_LawCaseService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorLawCase_LawCaseService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3Accnt/MandateService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorMandate_MandateService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorMandate_MandateService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3OI/PostingService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorPosting_PostingService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorPosting_PostingService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Rep/ReportBlockSimple.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorReportBlockSimple_ReportBlockSimpleService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorReportBlockSimple_ReportBlockSimpleService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Rep/ReportCall.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorReportCall_ReportCallService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorReportCall_ReportCallService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1sbu/SBU1.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorSBU1_SBU1Service {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorSBU1_SBU1Service"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1sbu/SBU2.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorSBU2_SBU2Service {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorSBU2_SBU2Service"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Offic/ValueExchangeService.asmx")]
        public string valreza_Jalretor_WebServiceClients_JalretorValueExchange_ValueExchangeService {
            get {
                return ((string)(this["valreza_Jalretor_WebServiceClients_JalretorValueExchange_ValueExchangeService"]));
            }
        }
    }
}
