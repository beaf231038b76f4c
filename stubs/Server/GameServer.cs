// Stand-in for the game's web server (shop catalogue, Google Play purchase validation): not the real service, a
// small HTTP listener on 127.0.0.1 for the start and the tests. Its catalogue is products.json beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class GameServer
{
	static readonly object gate = new object();
	static HttpListener listener;
	static string baseUrl;
	static string time;
	static JsonElement products;

	// Starts the server on a free port (once) and returns its base URL, "http://127.0.0.1:PORT/".
	public static string Start()
	{
		lock (gate)
		{
			if (listener != null)
				return baseUrl;
			string file = Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "products.json");
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				time = doc.RootElement.GetProperty("time").GetRawText();
				products = doc.RootElement.GetProperty("products").Clone();
			}
			for (int tries = 1; listener == null; tries++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					l.Start();
				}
				catch (HttpListenerException) when (tries < 10)
				{
					l.Close();
					continue;
				}
				listener = l;
				baseUrl = "http://127.0.0.1:" + port + "/";
			}
			HttpListener running = listener;
			Task.Run(() => Serve(running));
			return baseUrl;
		}
	}

	public static void Stop()
	{
		lock (gate)
		{
			if (listener == null)
				return;
			listener.Close();
			listener = null;
		}
	}

	static async Task Serve(HttpListener l)
	{
		while (true)
		{
			HttpListenerContext c;
			try
			{
				c = await l.GetContextAsync();
			}
			catch (Exception)
			{
				return; // stopped
			}
			_ = Task.Run(() => Answer(c));
		}
	}

	static void Answer(HttpListenerContext c)
	{
		string body;
		using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
			body = r.ReadToEnd();
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int i = pair.IndexOf('=');
			form[Decode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : Decode(pair.Substring(i + 1));
		}
		string method = c.Request.Url.AbsolutePath.Trim('/');
		int code;
		string json = method == "shop" ? Shop(form, out code)
			: method == "shop/google/validate" ? Validate(form, out code)
			: Error(404, "unknown method " + method, out code);
		byte[] bytes = Encoding.UTF8.GetBytes(json);
		c.Response.StatusCode = code == 304 ? 200 : code; // errors also as the HTTP status; 304 carries a body
		c.Response.ContentType = "application/json";
		c.Response.ContentLength64 = bytes.Length;
		c.Response.OutputStream.Write(bytes, 0, bytes.Length);
		c.Response.Close();
	}

	static string Decode(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	static string Error(int code, string message, out int status)
	{
		status = code;
		return "{\"code\":" + code + ",\"message\":" + JsonSerializer.Serialize(message) + "}";
	}

	// field z: the client's lastUpdate
	static string Shop(Dictionary<string, string> form, out int code)
	{
		string z;
		code = form.TryGetValue("z", out z) && z.Trim() == time ? 304 : 200;
		return code == 304 ? "{\"code\":304}" : "{\"code\":200,\"time\":" + time + ",\"products\":" + products.GetRawText() + "}";
	}

	// fields signedData (the purchase's original JSON, with productId) and signature
	static string Validate(Dictionary<string, string> form, out int code)
	{
		string signedData, signature, productId;
		if (!form.TryGetValue("signedData", out signedData) || !form.TryGetValue("signature", out signature) || signature == "")
			return Error(400, "signedData and signature are required", out code);
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(signedData))
				productId = doc.RootElement.GetProperty("productId").GetString();
		}
		catch (Exception)
		{
			return Error(400, "signedData has no productId", out code);
		}
		foreach (JsonElement p in products.EnumerateArray())
		{
			JsonElement ext;
			if (p.TryGetProperty("externalPrice", out ext) && ext.ValueKind == JsonValueKind.Object && ext.GetProperty("sku").GetString() == productId)
			{
				code = 200;
				return "{\"code\":200,\"sku\":" + JsonSerializer.Serialize(p.GetProperty("sku").GetString()) + ",\"externalSku\":" + JsonSerializer.Serialize(productId) + "}";
			}
		}
		return Error(404, "unknown product " + productId, out code);
	}
}
