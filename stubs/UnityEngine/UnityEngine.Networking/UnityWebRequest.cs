// Stand-in for UnityEngine.Networking (UnityWebRequest, UnityWebRequestAsyncOperation,
// DownloadHandler): a real HTTP POST through one shared HttpClient, 30 s timeout.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public string text { get; internal set; } = string.Empty;
	}

	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Unity's own UnityWebRequest.timeout defaults to 0, meaning no timeout; every request
		/// here gives up after 30 s.
		/// </summary>
		internal static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly CancellationTokenSource cts = new CancellationTokenSource();
		HttpContent content;
		Task task;

		public string url { get; set; }
		public DownloadHandler downloadHandler { get; } = new DownloadHandler();
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public long responseCode { get; private set; }
		public bool isDone { get { return task != null && task.IsCompleted; } }

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest req = new UnityWebRequest();
			req.url = uri;
			req.content = formData != null ? formData.ToContent() : new FormUrlEncodedContent(new System.Collections.Generic.KeyValuePair<string, string>[0]);
			return req;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (task == null) task = Send();
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task Send()
		{
			try
			{
				using (HttpRequestMessage msg = new HttpRequestMessage(HttpMethod.Post, url) { Content = content })
				using (HttpResponseMessage res = await http.SendAsync(msg, cts.Token).ConfigureAwait(false))
				{
					responseCode = (long)res.StatusCode;
					downloadHandler.text = await res.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (responseCode >= 400)
					{
						isHttpError = true;
						error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				// Refused connection, bad URL, timeout or Dispose: Unity reports a network error.
				isNetworkError = true;
				error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
			}
		}

		internal void Wait(TimeSpan timeout)
		{
			if (task != null) task.Wait(timeout);
		}

		public void Dispose()
		{
			if (task != null && !task.IsCompleted) cts.Cancel();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; }

		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

		public override bool isDone { get { return webRequest.isDone; } }

		// The scheduler calls this when a coroutine yields the operation: block until the reply, 30 s at most.
		protected internal override void WaitForCompletion()
		{
			// Unity never blocks on a yielded request but polls isDone each frame; here the whole
			// frame loop stops until the reply.
			webRequest.Wait(TimeSpan.FromSeconds(30));
		}
	}
}
