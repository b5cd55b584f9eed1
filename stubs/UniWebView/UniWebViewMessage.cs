// Stands in for the UniWebView plug-in's UniWebViewMessage: a "scheme://path?args" message sent by a page (none is, here).
public struct UniWebViewMessage
{
	public string Path { get; }
}
