// Stand-in for the Unity engine (not Unity itself): WWW and WWWForm, real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>GET, or POST with a body (a WWWForm's form-encoded fields). A coroutine that yields it resumes once
	/// it isDone; Player.Frame waits for it (up to 10 s).</summary>
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal readonly Task task;
		volatile bool done;
		string _text = "", _error;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			task = Task.Run(() => Fetch(url, postData, headers ?? new Dictionary<string, string>()));
		}
		async Task Fetch(string url, byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (post != null)
				{
					req.Content = new ByteArrayContent(post);
					req.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(headers.TryGetValue("Content-Type", out var ct) ? ct : "application/x-www-form-urlencoded");
				}
				using (var res = await http.SendAsync(req))
				{
					_text = Encoding.UTF8.GetString(await res.Content.ReadAsByteArrayAsync());
					if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; }
			finally { done = true; }
		}
		public bool isDone => done;
		/// <summary>"" until done.</summary>
		public string text => done ? _text : "";
		/// <summary>Null on success.</summary>
		public string error => done ? _error : null;
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		/// <summary>A new copy on each get, as in Unity: changing it changes nothing.</summary>
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
	}
}
