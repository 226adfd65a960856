// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorCaTransaction {

    public delegate void LoadCompletedEventHandler(object sender, LoadCompletedEventArgs e);

    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);
}
