/*
 * Component that owns a Java web view object and forwards navigation, layout and script calls to
 * it. Init must run first: it creates the Java object and passes this GameObject's name to it.
 * Until then every method does nothing and the CanGo checks return false. Messages from the Java
 * side reach the callback given to Init.
 */
using UnityEngine;

using System;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;

	AndroidJavaObject webView;

	public void Init(Action<string> cb = null)
	{
		callback = cb;
		webView = new AndroidJavaObject("dw.android.plugin.WebViewPlugin");
		webView.Call("Init", name);
	}

	void OnDestroy()
	{
		// Destroying the component also destroys the Java view, but only if Init created one.
		if (webView == null) return;
		webView.Call("Destroy");
	}
	
	public void SetMargins(int left, int top, int right, int bottom)
	{
		if (webView == null) return;
		webView.Call("SetMargins", left, top, right, bottom);
	}

	public void SetVisibility(bool v)
	{
		if (webView == null) return;
		webView.Call("SetVisibility", v);
	}

	public void LoadURL(string url)
	{
		if (webView == null) return;
		webView.Call("LoadURL", url);
	}
	public void PostURL(string url, string data)
    {
        if (webView == null) return;
        webView.Call("PostURL", url, data);
    }
    public void LoadHtml(string url, string html)
    {
        if (webView == null) return;
        webView.Call("LoadHtml", url, html);
    }

	public void GoBack()
	{
		if (webView == null) return;
		webView.Call("GoBack");
	}

	public bool CanGoBack()
	{
		if (webView == null) return false;
		return webView.Call<bool>("CanGoBack");
	}

	public void GoForward()
	{
		if (webView == null) return;
		webView.Call("GoForward");
	}

	public bool CanGoForward()
	{
		if (webView == null) return false;
		return webView.Call<bool>("CanGoForward");
	}

	public void Reload()
	{
		if (webView == null) return;
		webView.Call("Reload");
	}

	public void EvaluateJS(string js)
	{
		if (webView == null) return;
		webView.Call("EvaluateJS", js);
	}

	// called from Java
	public void CallFromJS(string message)
	{
		// With no callback given to Init, incoming messages are dropped.
		if (callback != null) callback(message);
	}
}
