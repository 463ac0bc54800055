// Stand-in for Unity's legacy UnityEngine.WWW (engine: not rebuilt; a real HTTP request through HttpClient, hosts mapped by HostMapping).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		// No proxy from the environment: a setting sends no request, the licence request included, past HostMapping.
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

		readonly CancellationTokenSource abort = new CancellationTokenSource();
		readonly Task request;
		byte[] body = new byte[0];
		string failure;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		// A null postData makes a GET, as in Unity; headers are sent as given.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, HostMapping.Map(url));
			if (postData != null)
			{
				message.Content = new ByteArrayContent(postData);
				message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (var header in headers)
				{
					if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
					{
						message.Content.Headers.Remove(header.Key);
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			request = Task.Run(() => Send(message));
		}

		async Task Send(HttpRequestMessage message)
		{
			try
			{
				using (var response = await client.SendAsync(message, abort.Token).ConfigureAwait(false))
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		// Results read before isDone wait for the response (Unity would hand back an empty result),
		// so a run on the engine's fixed-step clock repeats.
		void Wait()
		{
			request.Wait();
		}

		public bool isDone
		{
			get { return request.IsCompleted; }
		}

		public string error
		{
			get { Wait(); return failure; }
		}

		public string text
		{
			get { Wait(); return new UTF8Encoding(false).GetString(body).TrimStart('\uFEFF'); }
		}

		public void Dispose()
		{
			abort.Cancel();
		}
	}
}
