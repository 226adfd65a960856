namespace valreza.AF.Common.ProcessStatus
{
    /// <summary>
    /// Eventhandler für geänderte Fortschrittswerte
    /// </summary>
    public delegate void ProcessPercentStatusChangedEventHandler(object sender, ProcessPercentStatusChangedEventArgs e);
}
