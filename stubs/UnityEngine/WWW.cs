// Stand-in for UnityEngine (Unity 4.6): not the engine, a small replacement that lets the game run.
// WWW / WWWForm over HTTP: the request is made (and waited for, 10 s at most) in the constructor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public readonly string url;
		public string text { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			bytes = new byte[0];
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) req.Content = new FormUrlEncodedContent(form.fields);
				using (HttpResponseMessage resp = client.Send(req))
				{
					MemoryStream ms = new MemoryStream();
					resp.Content.ReadAsStream().CopyTo(ms);
					bytes = ms.ToArray();
					if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
			text = Encoding.UTF8.GetString(bytes);
		}

		public void Dispose() { }
	}
}
