using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

namespace valreza.Jalmevik.KVASys.WSS;

[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="eingangsrechnungSoapBinding", Namespace = "http://providing.webservices.kvasy.jalmevik.de/")]
public class WsIncomingInvoice : System.Web.Services.Protocols.SoapHttpClientProtocol {

    private System.Threading.SendOrPostCallback getEingangRechnungenOperationCompleted;

    private System.Threading.SendOrPostCallback getPackageRevisionOperationCompleted;

    private System.Threading.SendOrPostCallback getZahlSperrGruendeOperationCompleted;

    private System.Threading.SendOrPostCallback setArchivReferenzOperationCompleted;

    private System.Threading.SendOrPostCallback setBuchungenEingangRechngOperationCompleted;

    private System.Threading.SendOrPostCallback setEingangRechnungOperationCompleted;

    private System.Threading.SendOrPostCallback setRechnungGesperrtOperationCompleted;

    private System.Threading.SendOrPostCallback setStatusOperationCompleted;

    private System.Threading.SendOrPostCallback setZahlungGesperrtOperationCompleted;

    private System.Threading.SendOrPostCallback updateEingangRechungOperationCompleted;

    public WsIncomingInvoice() {
        this.Url = "http://erp-host.example:5001/ep/any/test/webservices/apiimp_rechngeingang_w1" +
            "0/service";
    }

    public WsIncomingInvoice(string url) {
        this.Url = url;
    }

    public event getEingangRechnungenCompletedEventHandler getEingangRechnungenCompleted;

    public event getPackageRevisionCompletedEventHandler getPackageRevisionCompleted;

    public event getZahlSperrGruendeCompletedEventHandler getZahlSperrGruendeCompleted;

    public event setArchivReferenzCompletedEventHandler setArchivReferenzCompleted;

    public event setBuchungenEingangRechngCompletedEventHandler setBuchungenEingangRechngCompleted;

    public event setEingangRechnungCompletedEventHandler setEingangRechnungCompleted;

    public event setRechnungGesperrtCompletedEventHandler setRechnungGesperrtCompleted;

    public event setStatusCompletedEventHandler setStatusCompleted;

    public event setZahlungGesperrtCompletedEventHandler setZahlungGesperrtCompleted;

    public event updateEingangRechungCompletedEventHandler updateEingangRechungCompleted;

    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//getEingangRechnungen", RequestElementName="getEingangRechnungenElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="getEingangRechnungenResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public EingangRechngenResult getEingangRechnungen([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Rechnungsimport rechnungImp) {
        object[] results = this.Invoke("getEingangRechnungen", new object[] {
                    rechnungImp});
        return ((EingangRechngenResult)(results[0]));
    }

    public System.IAsyncResult BegingetEingangRechnungen(Rechnungsimport rechnungImp, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getEingangRechnungen", new object[] {
                    rechnungImp}, callback, asyncState);
    }

    public EingangRechngenResult EndgetEingangRechnungen(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((EingangRechngenResult)(results[0]));
    }

    public void getEingangRechnungenAsync(Rechnungsimport rechnungImp) {
        this.getEingangRechnungenAsync(rechnungImp, null);
    }

    public void getEingangRechnungenAsync(Rechnungsimport rechnungImp, object userState) {
        if ((this.getEingangRechnungenOperationCompleted == null)) {
            this.getEingangRechnungenOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetEingangRechnungenOperationCompleted);
        }
        this.InvokeAsync("getEingangRechnungen", new object[] {
                    rechnungImp}, this.getEingangRechnungenOperationCompleted, userState);
    }

    private void OngetEingangRechnungenOperationCompleted(object arg) {
        if ((this.getEingangRechnungenCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getEingangRechnungenCompleted(this, new getEingangRechnungenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//getPackageRevision", RequestElementName="getPackageRevisionElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="getPackageRevisionResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public string getPackageRevision() {
        object[] results = this.Invoke("getPackageRevision", new object[0]);
        return ((string)(results[0]));
    }
    
    public System.IAsyncResult BegingetPackageRevision(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getPackageRevision", new object[0], callback, asyncState);
    }
    
    public string EndgetPackageRevision(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    public void getPackageRevisionAsync() {
        this.getPackageRevisionAsync(null);
    }
    
    public void getPackageRevisionAsync(object userState) {
        if ((this.getPackageRevisionOperationCompleted == null)) {
            this.getPackageRevisionOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetPackageRevisionOperationCompleted);
        }
        this.InvokeAsync("getPackageRevision", new object[0], this.getPackageRevisionOperationCompleted, userState);
    }
    
    private void OngetPackageRevisionOperationCompleted(object arg) {
        if ((this.getPackageRevisionCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getPackageRevisionCompleted(this, new getPackageRevisionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//getZahlSperrGruende", RequestElementName="getZahlSperrGruendeElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="getZahlSperrGruendeResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public ZahlSperrGruendeResult getZahlSperrGruende() {
        object[] results = this.Invoke("getZahlSperrGruende", new object[0]);
        return ((ZahlSperrGruendeResult)(results[0]));
    }
    
    public System.IAsyncResult BegingetZahlSperrGruende(System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("getZahlSperrGruende", new object[0], callback, asyncState);
    }
    
    public ZahlSperrGruendeResult EndgetZahlSperrGruende(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((ZahlSperrGruendeResult)(results[0]));
    }
    
    public void getZahlSperrGruendeAsync() {
        this.getZahlSperrGruendeAsync(null);
    }
    
    public void getZahlSperrGruendeAsync(object userState) {
        if ((this.getZahlSperrGruendeOperationCompleted == null)) {
            this.getZahlSperrGruendeOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetZahlSperrGruendeOperationCompleted);
        }
        this.InvokeAsync("getZahlSperrGruende", new object[0], this.getZahlSperrGruendeOperationCompleted, userState);
    }
    
    private void OngetZahlSperrGruendeOperationCompleted(object arg) {
        if ((this.getZahlSperrGruendeCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.getZahlSperrGruendeCompleted(this, new getZahlSperrGruendeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//setArchivReferenz", RequestElementName="setArchivReferenzElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="setArchivReferenzResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public DefaultResult setArchivReferenz([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string belegNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string betriebNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string dokumentArchivArchivort, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string dokumentArchivDokId) {
        object[] results = this.Invoke("setArchivReferenz", new object[] {
                    belegNr,
                    betriebNr,
                    dokumentArchivArchivort,
                    dokumentArchivDokId});
        return ((DefaultResult)(results[0]));
    }
    
    public System.IAsyncResult BeginsetArchivReferenz(string belegNr, string betriebNr, string dokumentArchivArchivort, string dokumentArchivDokId, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setArchivReferenz", new object[] {
                    belegNr,
                    betriebNr,
                    dokumentArchivArchivort,
                    dokumentArchivDokId}, callback, asyncState);
    }
    
    public DefaultResult EndsetArchivReferenz(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DefaultResult)(results[0]));
    }
    
    public void setArchivReferenzAsync(string belegNr, string betriebNr, string dokumentArchivArchivort, string dokumentArchivDokId) {
        this.setArchivReferenzAsync(belegNr, betriebNr, dokumentArchivArchivort, dokumentArchivDokId, null);
    }
    
    public void setArchivReferenzAsync(string belegNr, string betriebNr, string dokumentArchivArchivort, string dokumentArchivDokId, object userState) {
        if ((this.setArchivReferenzOperationCompleted == null)) {
            this.setArchivReferenzOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetArchivReferenzOperationCompleted);
        }
        this.InvokeAsync("setArchivReferenz", new object[] {
                    belegNr,
                    betriebNr,
                    dokumentArchivArchivort,
                    dokumentArchivDokId}, this.setArchivReferenzOperationCompleted, userState);
    }
    
    private void OnsetArchivReferenzOperationCompleted(object arg) {
        if ((this.setArchivReferenzCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.setArchivReferenzCompleted(this, new setArchivReferenzCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//setBuchungenEingangRechng", RequestElementName="setBuchungenEingangRechngElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="setBuchungenEingangRechngResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public DefaultResult setBuchungenEingangRechng([System.Xml.Serialization.XmlElementAttribute("buchungen", IsNullable=true)] ImportBuchung[] buchungen, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string periode, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string buchungskreis, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string buchungsschluessel, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string sofortBuchenJN) {
        object[] results = this.Invoke("setBuchungenEingangRechng", new object[] {
                    buchungen,
                    periode,
                    buchungskreis,
                    buchungsschluessel,
                    sofortBuchenJN});
        return ((DefaultResult)(results[0]));
    }
    
    public System.IAsyncResult BeginsetBuchungenEingangRechng(ImportBuchung[] buchungen, string periode, string buchungskreis, string buchungsschluessel, string sofortBuchenJN, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setBuchungenEingangRechng", new object[] {
                    buchungen,
                    periode,
                    buchungskreis,
                    buchungsschluessel,
                    sofortBuchenJN}, callback, asyncState);
    }
    
    public DefaultResult EndsetBuchungenEingangRechng(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DefaultResult)(results[0]));
    }
    
    public void setBuchungenEingangRechngAsync(ImportBuchung[] buchungen, string periode, string buchungskreis, string buchungsschluessel, string sofortBuchenJN) {
        this.setBuchungenEingangRechngAsync(buchungen, periode, buchungskreis, buchungsschluessel, sofortBuchenJN, null);
    }
    
    public void setBuchungenEingangRechngAsync(ImportBuchung[] buchungen, string periode, string buchungskreis, string buchungsschluessel, string sofortBuchenJN, object userState) {
        if ((this.setBuchungenEingangRechngOperationCompleted == null)) {
            this.setBuchungenEingangRechngOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetBuchungenEingangRechngOperationCompleted);
        }
        this.InvokeAsync("setBuchungenEingangRechng", new object[] {
                    buchungen,
                    periode,
                    buchungskreis,
                    buchungsschluessel,
                    sofortBuchenJN}, this.setBuchungenEingangRechngOperationCompleted, userState);
    }
    
    private void OnsetBuchungenEingangRechngOperationCompleted(object arg) {
        if ((this.setBuchungenEingangRechngCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.setBuchungenEingangRechngCompleted(this, new setBuchungenEingangRechngCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//setEingangRechnung", RequestElementName="setEingangRechnungElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="setEingangRechnungResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public EingangRechngResult setEingangRechnung([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Rechnungsimport rechnungImp) {
        object[] results = this.Invoke("setEingangRechnung", new object[] {
                    rechnungImp});
        return ((EingangRechngResult)(results[0]));
    }
    
    public System.IAsyncResult BeginsetEingangRechnung(Rechnungsimport rechnungImp, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setEingangRechnung", new object[] {
                    rechnungImp}, callback, asyncState);
    }
    
    public EingangRechngResult EndsetEingangRechnung(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((EingangRechngResult)(results[0]));
    }
    
    public void setEingangRechnungAsync(Rechnungsimport rechnungImp) {
        this.setEingangRechnungAsync(rechnungImp, null);
    }
    
    public void setEingangRechnungAsync(Rechnungsimport rechnungImp, object userState) {
        if ((this.setEingangRechnungOperationCompleted == null)) {
            this.setEingangRechnungOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetEingangRechnungOperationCompleted);
        }
        this.InvokeAsync("setEingangRechnung", new object[] {
                    rechnungImp}, this.setEingangRechnungOperationCompleted, userState);
    }
    
    private void OnsetEingangRechnungOperationCompleted(object arg) {
        if ((this.setEingangRechnungCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.setEingangRechnungCompleted(this, new setEingangRechnungCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//setRechnungGesperrt", RequestElementName="setRechnungGesperrtElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="setRechnungGesperrtResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public DefaultResult setRechnungGesperrt([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string belegNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string betriebNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string gesperrtJN) {
        object[] results = this.Invoke("setRechnungGesperrt", new object[] {
                    belegNr,
                    betriebNr,
                    gesperrtJN});
        return ((DefaultResult)(results[0]));
    }
    
    public System.IAsyncResult BeginsetRechnungGesperrt(string belegNr, string betriebNr, string gesperrtJN, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setRechnungGesperrt", new object[] {
                    belegNr,
                    betriebNr,
                    gesperrtJN}, callback, asyncState);
    }
    
    public DefaultResult EndsetRechnungGesperrt(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DefaultResult)(results[0]));
    }
    
    public void setRechnungGesperrtAsync(string belegNr, string betriebNr, string gesperrtJN) {
        this.setRechnungGesperrtAsync(belegNr, betriebNr, gesperrtJN, null);
    }
    
    public void setRechnungGesperrtAsync(string belegNr, string betriebNr, string gesperrtJN, object userState) {
        if ((this.setRechnungGesperrtOperationCompleted == null)) {
            this.setRechnungGesperrtOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetRechnungGesperrtOperationCompleted);
        }
        this.InvokeAsync("setRechnungGesperrt", new object[] {
                    belegNr,
                    betriebNr,
                    gesperrtJN}, this.setRechnungGesperrtOperationCompleted, userState);
    }
    
    private void OnsetRechnungGesperrtOperationCompleted(object arg) {
        if ((this.setRechnungGesperrtCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.setRechnungGesperrtCompleted(this, new setRechnungGesperrtCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//setStatus", RequestElementName="setStatusElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="setStatusResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public DefaultResult setStatus([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string belegNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string betriebNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string sachlichRichtig1JN, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string sachlichRichtig2JN, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string rechnerischRichtigJN) {
        object[] results = this.Invoke("setStatus", new object[] {
                    belegNr,
                    betriebNr,
                    sachlichRichtig1JN,
                    sachlichRichtig2JN,
                    rechnerischRichtigJN});
        return ((DefaultResult)(results[0]));
    }
    
    public System.IAsyncResult BeginsetStatus(string belegNr, string betriebNr, string sachlichRichtig1JN, string sachlichRichtig2JN, string rechnerischRichtigJN, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setStatus", new object[] {
                    belegNr,
                    betriebNr,
                    sachlichRichtig1JN,
                    sachlichRichtig2JN,
                    rechnerischRichtigJN}, callback, asyncState);
    }
    
    public DefaultResult EndsetStatus(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DefaultResult)(results[0]));
    }
    
    public void setStatusAsync(string belegNr, string betriebNr, string sachlichRichtig1JN, string sachlichRichtig2JN, string rechnerischRichtigJN) {
        this.setStatusAsync(belegNr, betriebNr, sachlichRichtig1JN, sachlichRichtig2JN, rechnerischRichtigJN, null);
    }
    
    public void setStatusAsync(string belegNr, string betriebNr, string sachlichRichtig1JN, string sachlichRichtig2JN, string rechnerischRichtigJN, object userState) {
        if ((this.setStatusOperationCompleted == null)) {
            this.setStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetStatusOperationCompleted);
        }
        this.InvokeAsync("setStatus", new object[] {
                    belegNr,
                    betriebNr,
                    sachlichRichtig1JN,
                    sachlichRichtig2JN,
                    rechnerischRichtigJN}, this.setStatusOperationCompleted, userState);
    }
    
    private void OnsetStatusOperationCompleted(object arg) {
        if ((this.setStatusCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.setStatusCompleted(this, new setStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//setZahlungGesperrt", RequestElementName="setZahlungGesperrtElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="setZahlungGesperrtResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public DefaultResult setZahlungGesperrt([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string belegNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string betriebNr, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string gesperrtJN, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> sperrgrundId) {
        object[] results = this.Invoke("setZahlungGesperrt", new object[] {
                    belegNr,
                    betriebNr,
                    gesperrtJN,
                    sperrgrundId});
        return ((DefaultResult)(results[0]));
    }
    
    public System.IAsyncResult BeginsetZahlungGesperrt(string belegNr, string betriebNr, string gesperrtJN, System.Nullable<int> sperrgrundId, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("setZahlungGesperrt", new object[] {
                    belegNr,
                    betriebNr,
                    gesperrtJN,
                    sperrgrundId}, callback, asyncState);
    }
    
    public DefaultResult EndsetZahlungGesperrt(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DefaultResult)(results[0]));
    }
    
    public void setZahlungGesperrtAsync(string belegNr, string betriebNr, string gesperrtJN, System.Nullable<int> sperrgrundId) {
        this.setZahlungGesperrtAsync(belegNr, betriebNr, gesperrtJN, sperrgrundId, null);
    }
    
    public void setZahlungGesperrtAsync(string belegNr, string betriebNr, string gesperrtJN, System.Nullable<int> sperrgrundId, object userState) {
        if ((this.setZahlungGesperrtOperationCompleted == null)) {
            this.setZahlungGesperrtOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsetZahlungGesperrtOperationCompleted);
        }
        this.InvokeAsync("setZahlungGesperrt", new object[] {
                    belegNr,
                    betriebNr,
                    gesperrtJN,
                    sperrgrundId}, this.setZahlungGesperrtOperationCompleted, userState);
    }
    
    private void OnsetZahlungGesperrtOperationCompleted(object arg) {
        if ((this.setZahlungGesperrtCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.setZahlungGesperrtCompleted(this, new setZahlungGesperrtCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://providing.webservices.kvasy.jalmevik.de//updateEingangRechung", RequestElementName="updateEingangRechungElement", RequestNamespace="http://providing.webservices.kvasy.jalmevik.de/", ResponseElementName="updateEingangRechungResponseElement", ResponseNamespace="http://providing.webservices.kvasy.jalmevik.de/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute("result", IsNullable=true)]
    public EingangRechngResult updateEingangRechung([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Rechnungsimport rechnungImp) {
        object[] results = this.Invoke("updateEingangRechung", new object[] {
                    rechnungImp});
        return ((EingangRechngResult)(results[0]));
    }
    
    public System.IAsyncResult BeginupdateEingangRechung(Rechnungsimport rechnungImp, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("updateEingangRechung", new object[] {
                    rechnungImp}, callback, asyncState);
    }
    
    public EingangRechngResult EndupdateEingangRechung(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((EingangRechngResult)(results[0]));
    }
    
    public void updateEingangRechungAsync(Rechnungsimport rechnungImp) {
        this.updateEingangRechungAsync(rechnungImp, null);
    }
    
    public void updateEingangRechungAsync(Rechnungsimport rechnungImp, object userState) {
        if ((this.updateEingangRechungOperationCompleted == null)) {
            this.updateEingangRechungOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateEingangRechungOperationCompleted);
        }
        this.InvokeAsync("updateEingangRechung", new object[] {
                    rechnungImp}, this.updateEingangRechungOperationCompleted, userState);
    }
    
    private void OnupdateEingangRechungOperationCompleted(object arg) {
        if ((this.updateEingangRechungCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.updateEingangRechungCompleted(this, new updateEingangRechungCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}
