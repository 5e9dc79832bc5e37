// Stand-in for UnityEngine.Networking.UnityWebRequest, its async operation and DownloadHandler (Unity engine),
// not the real thing: the request really goes out through System.Net.Http.HttpClient, in the background; the
// operation that SendWebRequest returns is done (and a coroutine that yields it resumes) on the first frame after
// the answer came. With StandInHost.Reachability at NotReachable the request fails as a network error without
// being sent. Not Unity's: StandInHostRedirects, so that a test can send a URL's host to a local listener.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		/// <summary>
		/// Not Unity's: host name → base address ("http://127.0.0.1:5000") that requests for that host go to
		/// instead; scheme, host and port come from the base address, path and query from the request's URL.
		/// Empty by default, so nothing is rewritten.
		/// </summary>
		public static readonly Dictionary<string, string> StandInHostRedirects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		static readonly HttpClient client = new HttpClient();

		readonly string method;
		readonly string url;
		readonly WWWForm form;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		Task<Answer> sending;
		bool finished;

		/// <summary>What came back, gathered on a pool thread and read on the frame loop's thread.</summary>
		class Answer
		{
			public long code;
			public string statusLine;
			public byte[] body;
			public string failure;
		}

		UnityWebRequest(string url, string method, WWWForm form)
		{
			this.url = url;
			this.method = method;
			this.form = form;
			downloadHandler = new DownloadHandler();
		}

		public static UnityWebRequest Post(string uri, WWWForm formData) { return new UnityWebRequest(uri, "POST", formData); }

		public DownloadHandler downloadHandler { get; private set; }

		/// <summary>The HTTP status code of the answer; 0 until it came, or when none came.</summary>
		public long responseCode { get; private set; }

		/// <summary>Why the request failed (no connection, or an HTTP status of 400 and up); null otherwise.</summary>
		public string error { get; private set; }

		public bool isNetworkError { get; private set; }

		public bool isHttpError { get; private set; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (sending != null) throw new InvalidOperationException("UnityWebRequest has already been sent; a request can be sent once.");
			if (StandInHost.Reachability == NetworkReachability.NotReachable)
				sending = Task.FromResult(new Answer { failure = "Cannot resolve destination host" });
			else
				sending = Task.Run(() => Exchange(cancel.Token));
			return new UnityWebRequestAsyncOperation(this);
		}

		async Task<Answer> Exchange(CancellationToken token)
		{
			try
			{
				using (var message = new HttpRequestMessage(new HttpMethod(method), Resolve(url)))
				{
					if (form != null) message.Content = form.ToContent();
					using (HttpResponseMessage response = await client.SendAsync(message, token).ConfigureAwait(false))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
						return new Answer
						{
							code = (long)response.StatusCode,
							statusLine = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + (int)response.StatusCode + " " + response.ReasonPhrase,
							body = body
						};
					}
				}
			}
			catch (OperationCanceledException) when (token.IsCancellationRequested)
			{
				return new Answer { failure = "Request aborted" };
			}
			catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is UriFormatException || e is InvalidOperationException)
			{
				return new Answer { failure = e.Message };
			}
		}

		static Uri Resolve(string url)
		{
			var uri = new Uri(url);
			if (!StandInHostRedirects.TryGetValue(uri.Host, out string target)) return uri;
			var to = new Uri(target);
			return new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
		}

		/// <summary>True once the answer (or the failure) is in; the first time, takes it over from the background.</summary>
		internal bool Poll()
		{
			if (finished) return true;
			if (sending == null || !sending.IsCompleted) return false;
			Answer answer = sending.Result;
			finished = true;
			if (answer.failure != null)
			{
				isNetworkError = true;
				error = answer.failure;
				return true;
			}
			responseCode = answer.code;
			downloadHandler.Receive(answer.body);
			if (answer.code >= 400)
			{
				isHttpError = true;
				error = answer.statusLine;
			}
			return true;
		}

		/// <summary>Ends the request: one still under way is aborted.</summary>
		public void Dispose()
		{
			if (sending != null && !sending.IsCompleted) cancel.Cancel();
		}
	}

	/// <summary>What SendWebRequest returns: done once the request's answer came.</summary>
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		readonly UnityWebRequest request;

		internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }

		public override bool isDone { get { return request.Poll(); } }
	}

	/// <summary>Holds the body of the answer.</summary>
	public class DownloadHandler
	{
		byte[] data;

		internal DownloadHandler() { }

		internal void Receive(byte[] body) { data = body; }
	}
}
