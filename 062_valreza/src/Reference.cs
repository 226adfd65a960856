/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
public delegate void getEingangRechnungenCompletedEventHandler(object sender, getEingangRechnungenCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
public delegate void getPackageRevisionCompletedEventHandler(object sender, getPackageRevisionCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
public delegate void getZahlSperrGruendeCompletedEventHandler(object sender, getZahlSperrGruendeCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
public delegate void setArchivReferenzCompletedEventHandler(object sender, setArchivReferenzCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
public delegate void setBuchungenEingangRechngCompletedEventHandler(object sender, setBuchungenEingangRechngCompletedEventArgs e);

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
public delegate void setEingangRechnungCompletedEventHandler(object sender, setEingangRechnungCompletedEventArgs e);
