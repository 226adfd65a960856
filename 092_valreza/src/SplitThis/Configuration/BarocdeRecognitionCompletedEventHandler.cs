/*
 * Declares seven handler delegates for the configuration events, following the usual .NET event
 * pattern. Each takes the sender and its matching EventArgs subclass from this namespace, so
 * subscribers attach methods of these shapes to the events that raise them.
 */
namespace valreza.SplitThis.Configuration
{
	public delegate void BarocdeRecognitionCompletedEventHandler(object sender, BarocdeRecognitionCompletedEventArgs e);
	public delegate void BarocdeRecognitionStartedEventHandler(object sender, BarocdeRecognitionStartedEventArgs e);
	public delegate void DestinationPathSelectedEventHandler(object sender, DestinationPathSelectedEventArgs e);
	public delegate void DocumentRecognitionCompletedEventHandler(object sender, DocumentRecognitionCompletedEventArgs e);
	public delegate void DocumentRecognitionStartedEventHandler(object sender, DocumentRecognitionStartedEventArgs e);
	public delegate void ErrorOccuredEventHandler(object sender, ErrorOccuredEventArgs e);
	public delegate void SourcePathSelectedEventHandler(object sender, SourcePathSelectedEventArgs e);
}
