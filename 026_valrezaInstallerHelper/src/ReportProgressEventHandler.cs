/*
 * Delegate signature for events that report progress with ReportProgressEventArgs.
 */
namespace valreza.Installer.Helper;

public delegate void ReportProgressEventHandler(object sender, ReportProgressEventArgs e);
