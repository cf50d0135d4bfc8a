// Stand-in for Unity's UnityEngine.Networking UnityWebRequest, UnityWebRequestAsyncOperation and DownloadHandler:
// real HTTP through HttpClient, started on SendWebRequest and finished on a worker thread.
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] bytes = new byte[0];

		public byte[] data { get { return bytes; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public void Dispose()
		{
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			this.request = request;
		}

		public override bool isDone { get { return request.isDone; } }

		// Called by the frame loop: the reply (or the failure) arrives within this frame of simulated time.
		protected internal override void WaitDone()
		{
			request.Wait();
		}
	}

	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Every request here times out after 10 seconds. In Unity the timeout defaults to 0, which
		/// means no limit.
		/// </summary>
		const int TimeoutSeconds = 10;
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
		{
			Timeout = TimeSpan.FromSeconds(TimeoutSeconds)
		};

		readonly HttpMethod method;
		readonly string url;
		readonly WWWForm form;
		readonly DownloadHandler handler = new DownloadHandler();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		Task task;
		volatile bool done;
		volatile bool networkError;
		volatile bool httpError;
		volatile string errorText;

		UnityWebRequest(HttpMethod method, string url, WWWForm form)
		{
			this.method = method;
			this.url = url;
			this.form = form;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(HttpMethod.Get, uri, null);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest(HttpMethod.Post, uri, formData);
		}

		public DownloadHandler downloadHandler { get { return handler; } }
		public bool isDone { get { return done; } }
		public bool isNetworkError { get { return networkError; } }
		public bool isHttpError { get { return httpError; } }
		public string error { get { return errorText; } }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (task == null)
				task = Task.Run(Run);
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task Run()
		{
			try
			{
				HttpRequestMessage message = new HttpRequestMessage(method, url);
				if (form != null)
					message.Content = new FormUrlEncodedContent(form.fields);
				using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
				{
					handler.bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					httpError = !response.IsSuccessStatusCode;
					if (httpError)
						errorText = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				networkError = true;
				if (e is HttpRequestException && e.InnerException is SocketException)
					errorText = "Cannot connect to destination host";
				else if (e is TaskCanceledException || e is OperationCanceledException)
					errorText = "Request timeout";
				else
					errorText = e.Message;
			}
			done = true;
		}

		// Blocks until the reply or the failure is in, at most as long as the request's own timeout.
		internal void Wait()
		{
			if (task != null)
				task.Wait(TimeSpan.FromSeconds(TimeoutSeconds + 1));
		}

		public void Dispose()
		{
			if (!done)
				cancel.Cancel();
		}
	}
}
