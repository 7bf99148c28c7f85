// Stand-in for Unity's UnityEngine.WWW and WWWForm: real HTTP through HttpClient (GET, form POST, raw POST with headers); a yield instruction until the reply is in.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly Task task;
		private string body = "", failure;
		private Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) => task = Send(url, postData, headers);

		public bool isDone => task.IsCompleted;
		public override bool keepWaiting => !isDone;

		/// <summary>The reply body; "" until done or when the request failed to connect.</summary>
		public string text => isDone ? body : "";
		/// <summary>null on success; the HTTP status ("404 Not Found") or the transport failure otherwise.</summary>
		public string error => isDone ? failure : null;
		/// <summary>The reply headers plus STATUS (the status line), as Unity gives them.</summary>
		public Dictionary<string, string> responseHeaders => isDone ? headers : new Dictionary<string, string>();

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		/// <summary>Nothing to release: the reply is read and its response disposed as it arrives.</summary>
		public void Dispose() { }

		private async Task Send(string url, byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (requestHeaders != null)
					foreach (KeyValuePair<string, string> kv in requestHeaders)
						if (!request.Headers.TryAddWithoutValidation(kv.Key, kv.Value)) request.Content?.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
				using HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
				byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				Dictionary<string, string> h = new Dictionary<string, string>();
				foreach (KeyValuePair<string, IEnumerable<string>> p in response.Headers) h[p.Key] = string.Join(", ", p.Value);
				foreach (KeyValuePair<string, IEnumerable<string>> p in response.Content.Headers) h[p.Key] = string.Join(", ", p.Value);
				string status = (int)response.StatusCode + " " + response.ReasonPhrase;
				h["STATUS"] = "HTTP/" + response.Version + " " + status;
				headers = h;
				body = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) failure = status;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}
	}

	public class WWWForm
	{
		private readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value));
		}

		internal byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
		internal Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
	}
}
