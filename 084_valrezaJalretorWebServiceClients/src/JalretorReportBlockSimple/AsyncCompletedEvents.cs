// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorReportBlockSimple {

    public delegate void LoadBlockTabOfReportCompletedEventHandler(object sender, LoadBlockTabOfReportCompletedEventArgs e);
}
