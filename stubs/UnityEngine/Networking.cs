// A stand-in of Unity for running the scripts, not Unity: UnityWebRequest over one shared HttpClient, WWWForm.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }
}

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        volatile byte[] bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
        internal void Receive(byte[] b) => bytes = b;
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbDELETE = "DELETE";
        /// <summary>
        /// The shared client keeps HttpClient's default timeout of 100 seconds. After that the send
        /// fails and the request is marked as a network error, whereas Unity's
        /// UnityWebRequest.timeout defaults to 0, which means no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] body;
        string contentType;
        AsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        /// As in Unity: no download handler unless the caller sets one.
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Post(string uri, WWWForm formData) => Form(uri, formData?.fields ?? new List<KeyValuePair<string, string>>());
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => Form(uri, formFields?.ToList() ?? new List<KeyValuePair<string, string>>());
        static UnityWebRequest Form(string uri, List<KeyValuePair<string, string>> fields) =>
            new UnityWebRequest(uri, kHttpVerbPOST)
            {
                downloadHandler = new DownloadHandlerBuffer(),
                body = Encoding.UTF8.GetBytes(Encode(fields)),
                contentType = "application/x-www-form-urlencoded",
            };
        internal static string Encode(IEnumerable<KeyValuePair<string, string>> fields) =>
            string.Join("&", fields.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? "")));

        public void SetRequestHeader(string name, string value)
        {
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
            else headers[name] = value;
        }

        /// Runs the request on the thread pool; the operation is done when the reply (or the failure) is in.
        public AsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its state cannot be altered");
            operation = new AsyncOperation();
            var msg = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            if (body != null)
            {
                msg.Content = new ByteArrayContent(body);
                if (contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            foreach (var h in headers)
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
                {
                    if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            var handler = downloadHandler;
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.SendAsync(msg).ConfigureAwait(false))
                    {
                        var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400) isHttpError = true;
                        handler?.Receive(bytes);
                    }
                }
                catch (Exception)
                {
                    isNetworkError = true;
                }
                finally
                {
                    operation.Complete();
                }
            });
            return operation;
        }
    }
}
