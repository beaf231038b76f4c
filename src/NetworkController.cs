/*
 * Runs server requests as coroutines on a MonoBehaviour singleton that Instance creates on demand
 * and keeps across scene loads. GenericSend starts Send, which posts req.Form with WWW and waits
 * for the answer. Send calls onFail on a transport error or an answer that is not a JSON object;
 * otherwise it fills a new T from the decoded Hashtable and passes it to onSuccess.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Talks to the game server: posts a request's fields and decodes the JSON answer.
/// </summary>
public class NetworkController : MonoBehaviour
{
	// The server's address; the start points it at the server it runs.
	public static string BASE_URL = "http://127.0.0.1:8080/";

	static NetworkController instance;

	public static NetworkController Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("NetworkController");
				// Coroutines stop when their host object is destroyed, so keeping the object alive
				// across scene changes lets pending requests finish.
				DontDestroyOnLoad(go);
				instance = go.AddComponent<NetworkController>();
			}
			return instance;
		}
	}

	void Awake()
	{
		// A component already in the scene before first access becomes the instance. One added
		// later still runs but is not returned by Instance.
		if (instance == null)
			instance = this;
	}

	public Request CreateRequest()
	{
		return new Request();
	}

	public void GenericSend<T>(Request req, string url, Callback<T> onSuccess, Callback<string> onFail = null) where T : JsonInterface, new()
	{
		StartCoroutine(Send(req, url, onSuccess, onFail));
	}

	IEnumerator Send<T>(Request req, string url, Callback<T> onSuccess, Callback<string> onFail) where T : JsonInterface, new()
	{
		WWW www = new WWW(url, req.Form);
		yield return www;

		string error = www.error;
		Hashtable json = null;
		if (string.IsNullOrEmpty(error))
		{
			json = MiniJSON.jsonDecode(www.text) as Hashtable;
			if (json == null)
				error = "bad answer: " + www.text;
		}
		if (!string.IsNullOrEmpty(error))
		{
			Debug.LogWarning("[Network] " + url + ": " + error);
			if (onFail != null)
				onFail(error);
			yield break;
		}
		// The URL is logged relative to BASE_URL, and the code field prints empty if the answer
		// has none.
		Debug.Log("[Network] " + url.Replace(BASE_URL, "") + ": code " + json["code"]);
		T result = new T();
		result.FromJson(json);
		if (onSuccess != null)
			onSuccess(result);
	}
}
