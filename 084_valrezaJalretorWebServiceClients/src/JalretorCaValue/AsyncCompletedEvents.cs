// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorCaValue {

    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);

    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);

    public delegate void SaveTabCompletedEventHandler(object sender, SaveTabCompletedEventArgs e);
}
