// Stand-in for the game's server (the APIServer that RemoteRequestNorvovex talks to): a plain HTTP
// server on 127.0.0.1 (free port, background thread) with the routes user/saveInfo,
// user/getRanking and log/upload, data kept in memory. Not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class ApiServer
{
	class Entry { public string openId, name, icon40, icon100; public int score; }

	static readonly string[] catTypes = { "normal", "punk", "robot", "dog" };
	static readonly object gate = new object();
	static HttpListener listener;
	// catType -> entries in the order first seen
	static Dictionary<string, List<Entry>> scores = new Dictionary<string, List<Entry>>();
	// Lines posted to log/upload.
	public static readonly List<string> LogLines = new List<string>();

	// Starts a fresh server (empty data); returns "http://127.0.0.1:PORT/APIServer/".
	public static string Start()
	{
		Stop();
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string root = "http://127.0.0.1:" + port + "/APIServer/";
		lock (gate) { scores = new Dictionary<string, List<Entry>>(); LogLines.Clear(); }
		var l = new HttpListener();
		l.Prefixes.Add(root);
		l.Start();
		listener = l;
		new Thread(() => Serve(l)) { IsBackground = true, Name = "ApiServer" }.Start();
		return root;
	}

	public static void Stop()
	{
		if (listener == null) return;
		try { listener.Close(); } catch (Exception) { }
		listener = null;
	}

	static void Serve(HttpListener l)
	{
		while (l.IsListening) {
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); } catch (Exception) { return; }
			try { Handle(ctx); } catch (Exception e) { Console.WriteLine("ApiServer: " + e.Message); }
		}
	}

	static void Handle(HttpListenerContext ctx)
	{
		string body;
		using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
		var form = ParseForm(body);
		string path = ctx.Request.Url.AbsolutePath, route = path.Substring(Math.Min(path.Length, "/APIServer/".Length)).Trim('/');
		object reply;
		lock (gate) {
			if (route == "user/saveInfo") reply = SaveInfo(form);
			else if (route == "user/getRanking") reply = GetRanking(Get(form, "openId"));
			else if (route == "log/upload") {
				foreach (var v in form.Values)
					LogLines.AddRange(v.Split('\n').Select(s => s.TrimEnd('\r')).Where(s => s.Length > 0));
				reply = new { isSuccess = 1 };
			}
			else reply = null;
		}
		var res = ctx.Response;
		if (reply == null) res.StatusCode = 404;
		byte[] bytes = Encoding.UTF8.GetBytes(reply == null ? "{\"error\":\"not found\"}" : JsonSerializer.Serialize(reply));
		res.ContentType = "application/json; charset=utf-8";
		res.ContentLength64 = bytes.Length;
		res.OutputStream.Write(bytes, 0, bytes.Length);
		res.Close();
	}

	// The client sends a form-encoded body whatever its Content-Type says.
	static Dictionary<string, string> ParseForm(string body)
	{
		var form = new Dictionary<string, string>();
		foreach (var pair in body.Split('&')) {
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	static string Get(Dictionary<string, string> form, string key)
	{
		string v;
		return form.TryGetValue(key, out v) ? v : "";
	}

	static List<Entry> Ranked(string catType)
	{
		List<Entry> list;
		return scores.TryGetValue(catType, out list) ? list.OrderByDescending(e => e.score).ToList() : new List<Entry>();
	}

	static object Rank(List<Entry> ranked, Entry e)
	{
		return new { ranking = ranked.IndexOf(e) + 1, e.openId, e.score, e.name, e.icon40, e.icon100 };
	}

	static object SaveInfo(Dictionary<string, string> form)
	{
		string cat = Get(form, "catType"), openId = Get(form, "openId");
		int score;
		int.TryParse(Get(form, "maxScore"), out score);
		if (!scores.ContainsKey(cat)) scores[cat] = new List<Entry>();
		var e = scores[cat].FirstOrDefault(x => x.openId == openId);
		if (e == null) {
			e = new Entry { openId = openId, score = score };
			scores[cat].Add(e);
		}
		e.score = Math.Max(e.score, score);
		e.name = Get(form, "name");
		e.icon40 = Get(form, "icon40");
		e.icon100 = Get(form, "icon100");
		return new { isSuccess = 1, userRank = Rank(Ranked(cat), e) };
	}

	static object GetRanking(string openId)
	{
		var reply = new Dictionary<string, object>();
		foreach (var cat in catTypes) {
			string suffix = char.ToUpperInvariant(cat[0]) + cat.Substring(1);
			var ranked = Ranked(cat);
			reply["ranks" + suffix] = ranked.Select(e => Rank(ranked, e)).ToList();
			var mine = ranked.FirstOrDefault(e => e.openId == openId);
			if (mine != null) reply["userRank" + suffix] = Rank(ranked, mine);
		}
		return reply;
	}
}
