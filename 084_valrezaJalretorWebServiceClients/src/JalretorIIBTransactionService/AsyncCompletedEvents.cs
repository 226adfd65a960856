// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorIIBTransactionService {

    /// <summary>
    /// Each delegate takes the args type named after the call it completes, so DeleteTransaction
    /// pairs with DeleteTransactionCompletedEventArgs.
    /// </summary>
    public delegate void DeleteTransactionCompletedEventHandler(object sender, DeleteTransactionCompletedEventArgs e);

    public delegate void LoadCompletedEventHandler(object sender, LoadCompletedEventArgs e);

    public delegate void LoadTabCompletedEventHandler(object sender, LoadTabCompletedEventArgs e);

    /// <summary>
    /// SaveAndPost has its own delegate and args type, apart from Save, so a handler written for
    /// one call cannot be attached for the other.
    /// </summary>
    public delegate void SaveAndPostCompletedEventHandler(object sender, SaveAndPostCompletedEventArgs e);

    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);

    public delegate void SaveTabCompletedEventHandler(object sender, SaveTabCompletedEventArgs e);
}
