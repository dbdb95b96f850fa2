/*
 * Wraps one HttpClient for REST calls. Typed GET, POST and PUT helpers turn JSON replies into
 * objects or paged lists, and all of them go through SendAsync and ReceiveAsync. ReceiveAsync
 * resolves the URL, adds the bearer token, applies a per-call timeout on top of any caller token
 * and turns failing replies into exceptions. Once Token is set, every later request carries it.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LiveCapture.Network
{
    /// <summary>
    /// Calls the REST server at Constants.DEFAULT_REST_URL with the token of the logged-in user.
    /// A reply other than 2xx throws HttpWebException with its status; a timeout of -1 waits
    /// without limit.
    /// </summary>
    public class HttpServices
    {
        /// <summary>
        /// Thirty seconds, used by every helper unless the caller passes another timeout.
        /// </summary>
        private const int DEFAULT_TIMEOUT_MS = 30000;

        private static HttpServices _Instance;
        /// <summary>
        /// The instance is created on first access; the private constructor leaves this as the only
        /// way to get one.
        /// </summary>
        public static HttpServices Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new HttpServices();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// The client itself never times out, so the per-call timeout in ReceiveAsync is the only
        /// limit.
        /// </summary>
        private readonly HttpClient _client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public string Token { get; set; }

        private HttpServices()
        {
        }

        public async Task<string> GetContentStringAsync(string url, int timeout = DEFAULT_TIMEOUT_MS)
        {
            return await SendAsync(HttpMethod.Get, url, null, timeout, CancellationToken.None);
        }

        public async Task<T> GetObjectAsync<T>(string url, int timeout = DEFAULT_TIMEOUT_MS)
        {
            return JsonHelper.FromJson<T>(await GetContentStringAsync(url, timeout));
        }

        public async Task<List<T>> GetListAsync<T>(string url, int timeout = DEFAULT_TIMEOUT_MS)
        {
            return await GetObjectAsync<List<T>>(url, timeout);
        }

        public async Task<PagedList<T>> GetPagedListAsync<T>(string url, int timeout = DEFAULT_TIMEOUT_MS) where T : DomainBase
        {
            return ToPagedList(await GetObjectAsync<RestBase<T>>(url, timeout));
        }

        public async Task<PagedList<T>> GetPagedListWithPostAsync<T>(string url, string json, int timeout = DEFAULT_TIMEOUT_MS) where T : DomainBase
        {
            var response = await SendAsync(HttpMethod.Post, url, JsonContent(json), timeout, CancellationToken.None);
            return ToPagedList(JsonHelper.FromJson<RestBase<T>>(response));
        }

        public async Task<T> PostObjectAsync<T>(string url, object obj, int timeout = DEFAULT_TIMEOUT_MS)
        {
            var response = await SendAsync(HttpMethod.Post, url, JsonContent(JsonHelper.ToJson(obj)), timeout, CancellationToken.None);
            return JsonHelper.FromJson<T>(response);
        }

        public async Task<T> PutObjectAsync<T>(string url, object obj, int timeout = DEFAULT_TIMEOUT_MS)
        {
            var response = await SendAsync(HttpMethod.Put, url, JsonContent(JsonHelper.ToJson(obj)), timeout, CancellationToken.None);
            return JsonHelper.FromJson<T>(response);
        }

        public async Task<Stream> GetStreamAsync(string url, int timeout = DEFAULT_TIMEOUT_MS)
        {
            using (var response = await ReceiveAsync(HttpMethod.Get, url, null, timeout, CancellationToken.None))
            {
                // The body is copied into memory before the response is disposed, so the returned
                // stream stays readable after the using block ends.
                var stream = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
                return stream;
            }
        }

        /// <summary>
        /// Sends the bytes as the file part and the JSON as a second part, and returns the reply.
        /// </summary>
        public async Task<string> PostMultiPartAsync(string url, byte[] file, string json, string fileParamName, string jsonParamName, int timeout = DEFAULT_TIMEOUT_MS, CancellationToken cancellationToken = default)
        {
            var content = new MultipartFormDataContent();
            // The file part uses the same text for its form field name and its file name.
            content.Add(new ByteArrayContent(file), fileParamName, fileParamName);
            content.Add(JsonContent(json), jsonParamName);
            return await SendAsync(HttpMethod.Post, url, content, timeout, cancellationToken);
        }

        private static HttpContent JsonContent(string json)
        {
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        private static PagedList<T> ToPagedList<T>(RestBase<T> page) where T : DomainBase
        {
            var list = new PagedList<T>();
            // A page without items gives an empty list instead of failing, and the page itself
            // then goes to SetPaging.
            list.AddRange(page.Items ?? new List<T>());
            list.SetPaging(page);
            return list;
        }

        private async Task<string> SendAsync(HttpMethod method, string url, HttpContent content, int timeout, CancellationToken cancellationToken)
        {
            // ReceiveAsync only returns 2xx responses; this one is disposed here once its body has
            // been read as text.
            using (var response = await ReceiveAsync(method, url, content, timeout, cancellationToken))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }

        private async Task<HttpResponseMessage> ReceiveAsync(HttpMethod method, string url, HttpContent content, int timeout, CancellationToken cancellationToken)
        {
            // An absolute URL is used as it is only when its scheme starts with "http". Anything
            // else, such as "holtermeasurements/upload", is resolved against DEFAULT_REST_URL by
            // standard URI rules: it is appended when the base ends in "/" and replaces the base's
            // last segment otherwise.
            var uri = Uri.TryCreate(url, UriKind.Absolute, out Uri absolute) && absolute.Scheme.StartsWith("http")
                ? absolute : new Uri(new Uri(Constants.DEFAULT_REST_URL), url);
            Logger.Debug("{0} {1}", method, uri);
            var request = new HttpRequestMessage(method, uri) { Content = content };
            if (!string.IsNullOrEmpty(Token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            }

            using (var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // A negative timeout such as -1 skips CancelAfter, so only the caller's token can
                // stop the request; 30000 cancels it 30 seconds from this point.
                if (timeout >= 0) timeoutSource.CancelAfter(timeout);
                var response = await _client.SendAsync(request, timeoutSource.Token);
                // The failing reply's body becomes the exception message, together with its status
                // code; the response is disposed first because no caller will receive it.
                if (!response.IsSuccessStatusCode)
                {
                    var message = await response.Content.ReadAsStringAsync();
                    response.Dispose();
                    throw new HttpWebException(message, response.StatusCode);
                }

                // On success the caller owns the response and must dispose it.
                return response;
            }
        }
    }
}
