// Stands in for the UniWebView plug-in's web view component: keeps the page it was told to load, its headers and whether
// it is shown; no page is rendered, so no page raises its events.
#pragma warning disable CS0067
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate bool ShouldCloseDelegate(UniWebView webView);
	public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
	public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);

	public event ShouldCloseDelegate OnShouldClose;
	public event PageErrorReceivedDelegate OnPageErrorReceived;
	public event MessageReceivedDelegate OnMessageReceived;

	public RectTransform ReferenceRectTransform { get; set; }
	public string Url { get; private set; }
	public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();
	public bool BackButtonEnabled { get; private set; }
	public bool Shown { get; private set; }

	public void SetHeaderField(string key, string value) { Headers[key] = value; }
	public void SetBackButtonEnabled(bool enabled) { BackButtonEnabled = enabled; }

	public void Load(string url, bool skipEncoding = false) { Url = url; }

	public void Reload() { Load(Url); }
	public bool Show() { Shown = true; return true; }
}
