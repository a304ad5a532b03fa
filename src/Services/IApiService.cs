/*
 * Contract for HTTP GET and POST calls addressed by a Uri or by an api path string. Results come
 * back as raw bytes, a string, a stream, or a response message, with T constrained to
 * HttpResponseMessage.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace MELLERIX.Services
{
    /// <summary>
    /// Defines methods needed to call web APIs.
    /// </summary>
    public interface IApiService
    {
        Task<T> Get<T>(Uri uri) where T : HttpResponseMessage;

        Task<byte[]> Get(string apiPath);

        Task<byte[]> Get(Uri uri);

        Task<string> GetString(string apiPath);

        Task<string> GetString(Uri uri);

        Task<Stream> GetStream(string apiPath);

        Task<T> Post<T>(Uri uri, HttpContent content) where T : HttpResponseMessage;

        Task<T> Post<T>(string apiPath, HttpContent content) where T : HttpResponseMessage;
    }
}
