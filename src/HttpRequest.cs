/*
 * Sends one GET or POST request from a component on a shared container object, reports the outcome
 * to the callbacks passed to Send, and then destroys itself. Create adds the component, and
 * callers set the method, parameters and headers. Send starts DoSend, which builds the WWW and
 * waits for it. On completion it calls the error, text or void callback according to the mode Send
 * set, then calls CleanUp. The container object goes away with its last request.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class HttpRequest : MonoBehaviour
{
	public enum HttpMethod
	{
		GET,
		POST
	}

	public delegate void TextDelegate(string text);

	public delegate void ArrayListDelegate(ArrayList result);

	public delegate void HastableDelegate(Hashtable result);

	public delegate void ErrorDelegate(HttpError error);

	public delegate void VoidDelegate();

	private enum HttpMode
	{
		NONE,
		TEXT,
		VOID
	}

	private const string CONTAINER_NAME = "HttpRequestContainer";
	private static GameObject _httpContainer;

	/// <summary>
	/// Unity's null check also catches a container destroyed without going through CleanUp, which
	/// is then made again.
	/// </summary>
	public static GameObject HttpContainer { get { return _httpContainer != null ? _httpContainer : (_httpContainer = new GameObject(CONTAINER_NAME)); } }

	public HttpMethod Method;
	public string Url;
	public bool LogUrl = false;
	public bool LogResult = false;

	public Dictionary<string, string> UrlParameters = new Dictionary<string, string>();
	public Dictionary<string, string> Headers = new Dictionary<string, string>();

	private ErrorDelegate _errorCallback;
	private TextDelegate _textCallback;
	private VoidDelegate _voidCallback;

	/// <summary>
	/// Stays NONE with the parameterless Send, so a successful response reaches no callback and
	/// only errors are reported.
	/// </summary>
	private HttpMode Mode;

	protected HttpRequest()
	{

	}

	public static HttpRequest Create(string url)
	{
		return CreateRequest<HttpRequest>(url);
	}

	public static T CreateRequest<T>(string url) where T : HttpRequest
	{
		var httpRequest = HttpContainer.AddComponent<T>();
		httpRequest.Url = url;
		return httpRequest;
	}

	public void Send()
	{
		StartCoroutine(DoSend());
	}

	public void Send(TextDelegate textCallback, ErrorDelegate errorCallback)
	{
		Mode = HttpMode.TEXT;
		_textCallback = textCallback;
		_errorCallback = errorCallback;
		StartCoroutine(DoSend());
	}

	public void Send(VoidDelegate voidCallback, ErrorDelegate errorCallback)
	{
		Mode = HttpMode.VOID;
		_voidCallback = voidCallback;
		_errorCallback = errorCallback;
		StartCoroutine(DoSend());
	}

	public void CleanUp()
	{
		// This component still exists at this point, so a count of one means it is the last
		// request and the whole container is destroyed.
		if (_httpContainer.GetComponents<HttpRequest>().Length == 1)
		{
			DestroyImmediate(_httpContainer);
			_httpContainer = null;
		}
		DestroyImmediate(this);
	}

	public void AddHeader(string key, object value)
	{
		// Values are stored as strings, and a repeated key replaces the earlier value.
		Headers[key] = value.ToString();
	}

	public void AddHeaders(Dictionary<string, string> headers)
	{
		foreach (var pair in headers)
		{
			AddHeader(pair.Key, pair.Value);
		}
	}

	public void AddUrlParameter(string key, object value)
	{
		UrlParameters[key] = value.ToString();
	}

	public string GetFullUrl()
	{
		return WWWHelper.AddUrlParameters(Url, UrlParameters);
	}

	/// <summary>
	/// DoSend stops before any request is made when this returns false.
	/// </summary>
	protected bool BeforeSend()
	{
		return true;
	}

	protected HttpError CheckForError(string response)
	{
		return null;
	}

	protected void ReturnError(HttpError error)
	{
		if (_errorCallback != null)
		{
			_errorCallback(error);
		}
		else
		{
			Debug.LogWarning(string.Format("Unhandled HttpRequest error. Call to \"{0}\" returned with error: {1}", Url, error.ServerErrorMessage));
		}
	}

	protected void ReturnText(string data)
	{
		if (_textCallback != null)
		{
			_textCallback(data);
		}
	}

	protected void ReturnVoid()
	{
		if (_voidCallback != null)
		{
			_voidCallback();
		}
	}

	private static WWWForm CreateWWWForm(Dictionary<string, string> urlParameters, Dictionary<string, string> headers)
	{
		var form = new WWWForm();
		foreach (var pair in urlParameters)
		{
			if (pair.Value != null)
			{
				form.AddField(pair.Key, pair.Value);
			}
		}
		foreach (var pair in headers)
		{
			if (pair.Value != null)
			{
				form.AddField(pair.Key, pair.Value);
			}
		}
		return form;
	}

	private IEnumerator DoSend()
	{
		if (!BeforeSend())
		{
			yield break;
		}

		WWW www;

		switch (Method)
		{
			case HttpMethod.POST:
			{
				// For POST, both the parameters and the headers go into the form body as fields,
				// and entries with null values are skipped.
				www = new WWW(Url, CreateWWWForm(UrlParameters, Headers));
				break;
			}

			default:
				www = WWWHelper.CreateGetWWW(Url, UrlParameters, Headers);
				break;
		}

		if (LogUrl)
		{
			Debug.Log(string.Format("HttpRequest sent to: {0}", www.url));
			foreach (var key in UrlParameters.Keys)
			{
				Debug.Log(key + " : " + UrlParameters[key]);
			}

			foreach (var key in Headers.Keys)
			{
				Debug.Log(key + " : " + Headers[key]);
			}
		}

		// Yielding the WWW resumes this coroutine once the request is done.
		yield return www;

		if (LogResult)
		{
			Debug.Log(string.Format("HttpRequest Result: {0}", www.text));
		}

		// Any WWW error ends the request through the error path; the code is parsed from the error
		// text or from the status header.
		if (www.error != null)
		{
			var error = new HttpError("Network Connection Error.", www.error, www.responseHeaders);
			ReturnError(error);
			CleanUp();
			yield break;
		}

		switch (Mode)
		{
			case HttpMode.TEXT:
			{
				ReturnText(www.text);
				break;
			}

			case HttpMode.VOID:
			{
				ReturnVoid();
				break;
			}
		}

		CleanUp();
	}
}
