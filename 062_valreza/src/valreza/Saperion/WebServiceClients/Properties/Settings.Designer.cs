namespace valreza.Saperion.WebServiceClients.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Offic/ValueExchangeService.as" +
            "mx")]
        public string WSClientExample_JalretorValueExchange_ValueExchangeService {
            get {
                return ((string)(this["WSClientExample_JalretorValueExchange_ValueExchangeService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS7Balance/CaValueService.asmx" +
            "")]
        public string WSClientExample_JalretorCaValue_CaValueService {
            get {
                return ((string)(this["WSClientExample_JalretorCaValue_CaValueService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3IIB/IIBTransListService.asmx")]
        public string WSClientExample_JalretorIIBTransList_IIBTransListService {
            get {
                return ((string)(this["WSClientExample_JalretorIIBTransList_IIBTransListService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3OI/PostingService.asmx")]
        public string WSClientExample_localhost_PostingService {
            get {
                return ((string)(this["WSClientExample_localhost_PostingService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1sbu/SBU1.asmx")]
        public string WSClientExample_JalretorSBU1_SBU1Service {
            get {
                return ((string)(this["WSClientExample_JalretorSBU1_SBU1Service"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1sbu/SBU2.asmx")]
        public string WSClientExample_JalretorSBU2_SBU1Service {
            get {
                return ((string)(this["WSClientExample_JalretorSBU2_SBU1Service"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1inter/ER2interfaceservice.asmx" +
            "")]
        public string WSClientExample_JalretorER2Interface_ER2InterfaceService {
            get {
                return ((string)(this["WSClientExample_JalretorER2Interface_ER2InterfaceService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3IIB/IIBTransactionService.asm" +
            "x")]
        public string WSClientExample_JalretorIIBTransactionService_IIBTransactionService {
            get {
                return ((string)(this["WSClientExample_JalretorIIBTransactionService_IIBTransactionService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Rep/ReportCall.asmx")]
        public string WSClientExample_JalretorReportCall_ReportCall {
            get {
                return ((string)(this["WSClientExample_JalretorReportCall_ReportCall"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Rep/ReportBlockSimple.asm" +
            "x")]
        public string WSClientExample_JalretorReportBlockSimple_ReportBlockSimpleService {
            get {
                return ((string)(this["WSClientExample_JalretorReportBlockSimple_ReportBlockSimpleService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS1Rep/ReportPage.asmx")]
        public string WSClientExample_JalretorReportPage_ReportPageService {
            get {
                return ((string)(this["WSClientExample_JalretorReportPage_ReportPageService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3Dun/LawCaseService.asmx")]
        public string WSClientExample_JalretorLawCase_LawCaseService {
            get {
                return ((string)(this["WSClientExample_JalretorLawCase_LawCaseService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1accng/ExchangeRate.asmx")]
        public string WSClientExample_JalretorExchangeRate_ExchangeRateService {
            get {
                return ((string)(this["WSClientExample_JalretorExchangeRate_ExchangeRateService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws1data/addedfieldsservice.asm" +
            "x")]
        public string WSClientExample_JalretorAddedFields_AddedFieldsService {
            get {
                return ((string)(this["WSClientExample_JalretorAddedFields_AddedFieldsService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/ws6base/deprtypeservice.asmx")]
        public string WSClientExample_JalretorDeprType_DeprTypeService {
            get {
                return ((string)(this["WSClientExample_JalretorDeprType_DeprTypeService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3Accnt/AggregatedDetailBalanc" +
            "eService.asmx")]
        public string WSClientExample_JalretorAggregatedDetailBalance_AggregatedDetailBalanceService {
            get {
                return ((string)(this["WSClientExample_JalretorAggregatedDetailBalance_AggregatedDetailBalanceService"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://erp-server.example/Produktiv/Rechnungswesen/services/WS3Accnt/MandateService.asmx")]
        public string WSClientExample_JalretorMandate_MandateService {
            get {
                return ((string)(this["WSClientExample_JalretorMandate_MandateService"]));
            }
        }
    }
}
