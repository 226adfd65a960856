// The completion events of the asynchronous calls of the service proxy beside this file.
namespace valreza.Jalretor.WebServiceClients.JalretorTransaction {

    /// <summary>
    /// Each delegate here is the handler signature for the completion event of one asynchronous
    /// call, named after that call; sender is whatever raises the event and e carries the outcome.
    /// </summary>
    public delegate void CloseStackCompletedEventHandler(object sender, CloseStackCompletedEventArgs e);

    public delegate void GetMaxOriginCompletedEventHandler(object sender, GetMaxOriginCompletedEventArgs e);

    public delegate void LoadIIBCompletedEventHandler(object sender, LoadIIBCompletedEventArgs e);

    public delegate void LoadIIBTestCompletedEventHandler(object sender, LoadIIBTestCompletedEventArgs e);

    public delegate void LoadTestCompletedEventHandler(object sender, LoadTestCompletedEventArgs e);

    /// <summary>
    /// OpenStack and CloseStack get separate delegates, as do SaveTab and SaveTabIIB, so a handler
    /// written for one cannot be attached to the other's event.
    /// </summary>
    public delegate void OpenStackCompletedEventHandler(object sender, OpenStackCompletedEventArgs e);

    public delegate void ReverseTransactionCompletedEventHandler(object sender, ReverseTransactionCompletedEventArgs e);

    public delegate void SaveCompletedEventHandler(object sender, SaveCompletedEventArgs e);

    public delegate void SaveTabCompletedEventHandler(object sender, SaveTabCompletedEventArgs e);

    public delegate void SaveTabIIBCompletedEventHandler(object sender, SaveTabIIBCompletedEventArgs e);
}
