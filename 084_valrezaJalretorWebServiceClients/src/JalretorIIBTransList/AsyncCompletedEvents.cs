// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransList {

    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);

    public delegate void LoadTabTestCompletedEventHandler(object sender, LoadTabTestCompletedEventArgs e);
}
