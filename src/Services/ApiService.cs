/*
 * Sends every public GET and POST through Send, which checks connectivity, hands the request to
 * the network service's retry loop, and turns any later failure into null. The byte, string and
 * stream helpers read the body of the response Send returns and pass a null response through as
 * null.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using MELLERIX.Constants;
using MELLERIX.Models;
using Xamarin.Essentials;

namespace MELLERIX.Services
{
    /// <summary>
    /// GETs and POSTs over one HttpClient, each retried through the network service; a request
    /// that still fails gives null. When MELLERIX_WEB_BASE holds a base address, a request for
    /// https://HOST/PATH?QUERY goes to BASE/HOST/PATH?QUERY instead.
    /// </summary>
    public class ApiService : IApiService
    {
        /// <summary>
        /// One static HttpClient serves every instance and request, so connections are reused
        /// across calls.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();
        private readonly INetworkService _networkService;

        public ApiService(INetworkService networkService)
        {
            _networkService = networkService;
        }

        public async Task<T> Get<T>(Uri uri) where T : HttpResponseMessage
        {
            // Redirect runs inside the factory, so the environment variable is read again on each
            // attempt.
            return (T)await Send(() => new HttpRequestMessage(HttpMethod.Get, Redirect(uri)));
        }

        public Task<byte[]> Get(string apiPath) => Get(new Uri(apiPath));

        public async Task<byte[]> Get(Uri uri)
        {
            var response = await Get<HttpResponseMessage>(uri);
            return response == null ? null : await response.Content.ReadAsByteArrayAsync();
        }

        public Task<string> GetString(string apiPath) => GetString(new Uri(apiPath));

        public async Task<string> GetString(Uri uri)
        {
            var response = await Get<HttpResponseMessage>(uri);
            return response == null ? null : await response.Content.ReadAsStringAsync();
        }

        public async Task<Stream> GetStream(string apiPath)
        {
            var response = await Get<HttpResponseMessage>(new Uri(apiPath));
            return response == null ? null : await response.Content.ReadAsStreamAsync();
        }

        public async Task<T> Post<T>(Uri uri, HttpContent content) where T : HttpResponseMessage
        {
            // Each attempt wraps the same content object in a new message.
            return (T)await Send(() => new HttpRequestMessage(HttpMethod.Post, Redirect(uri)) { Content = content });
        }

        public Task<T> Post<T>(string apiPath, HttpContent content) where T : HttpResponseMessage => Post<T>(new Uri(apiPath), content);

        internal static Uri Redirect(Uri uri)
        {
            // A trailing slash on the base is trimmed so the join never doubles it. Only Host and
            // PathAndQuery of the original are kept, so its scheme, port and fragment are dropped.
            var webBase = Environment.GetEnvironmentVariable("MELLERIX_WEB_BASE");
            return string.IsNullOrEmpty(webBase) ? uri : new Uri(webBase.TrimEnd('/') + "/" + uri.Host + uri.PathAndQuery);
        }

        private async Task<HttpResponseMessage> Send(Func<HttpRequestMessage> request)
        {
            // Checked once, before any attempt and outside the try, so when offline the caller
            // gets an OfflineException instead of null.
            var access = Connectivity.NetworkAccess;
            if (access != NetworkAccess.Internet && access != NetworkAccess.ConstrainedInternet)
                throw new OfflineException();

            try
            {
                return await _networkService.Retry(async () =>
                {
                    // The factory builds a fresh message for every attempt, because HttpClient
                    // refuses to send the same HttpRequestMessage twice.
                    var response = await Client.SendAsync(request());
                    // A non-success status becomes an exception here, so it reaches the retry loop
                    // the same way a network failure does.
                    response.EnsureSuccessStatusCode();
                    return response;
                }, AppConstants.DefaultGetRetryCount);
            }
            catch (Exception ex)
            {
                // Every failure that survives the retries, including a final error status, is
                // logged to the console and becomes null.
                Console.WriteLine($"Request failed. {ex.Message}");
                return null;
            }
        }
    }
}
