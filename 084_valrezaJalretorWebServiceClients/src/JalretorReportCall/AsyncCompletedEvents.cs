// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorReportCall {

    public delegate void GenerateSimplePdfCompletedEventHandler(object sender, GenerateSimplePdfCompletedEventArgs e);

    public delegate void GenerateSimpleReportCompletedEventHandler(object sender, GenerateSimpleReportCompletedEventArgs e);

    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);
}
