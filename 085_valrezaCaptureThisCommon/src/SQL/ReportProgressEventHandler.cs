namespace valreza.CaptureThis.Common.SQL
{
    // Delegates

    public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);
}
