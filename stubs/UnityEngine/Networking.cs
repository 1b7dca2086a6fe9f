// Stand-in for the engine's web requests: handed on to .NET's HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
	}

	public class UnityWebRequest : IDisposable
	{
		private static HttpClient _client = new HttpClient();

		private string _url;
		private HttpResponseMessage _response;

		public bool isNetworkError { get; private set; }

		public bool isHttpError
		{
			get { return _response != null && (int)_response.StatusCode >= 400; }
		}

		public static UnityWebRequest Get(string p_url)
		{
			return new UnityWebRequest { _url = p_url };
		}

		/// <summary>
		/// Calling this a second time sends the request again in this stub, whereas Unity throws
		/// because a request can be sent only once.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
			_ = Send(operation);
			return operation;
		}

		// A URL HttpClient cannot take (an empty one) fails before any await, so at once.
		private async Task Send(UnityWebRequestAsyncOperation p_operation)
		{
			try
			{
				_response = await _client.GetAsync(_url);
			}
			catch (Exception)
			{
				isNetworkError = true;
			}
			p_operation.isDone = true;
		}

		public string GetResponseHeader(string p_name)
		{
			if (_response != null && (_response.Headers.TryGetValues(p_name, out var values) || _response.Content.Headers.TryGetValues(p_name, out values)))
				return string.Join(", ", values);
			return null;
		}

		public void Dispose()
		{
			_response?.Dispose();
		}
	}
}
