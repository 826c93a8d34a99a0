/*
 * Stand-in for Unity's WWW, WWWForm and UnityWebRequest: real HTTP requests on a worker thread,
 * and file:// reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task m_Task;
        private byte[] m_Bytes;
        private string m_Error;

        public string url { get; private set; }

        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Task = Task.Run(() => Fetch(url, postData, headers));
        }

        private async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                string contentType = null;
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            contentType = header.Value;
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = await s_Client.SendAsync(request))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                    // Unity keeps the status line under "STATUS", e.g. "HTTP/1.1 200 OK".
                    responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                    {
                        responseHeaders[header.Key.ToUpperInvariant()] = string.Join(",", header.Value);
                    }
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Bytes = new byte[0];
                m_Error = e is UriFormatException || e is ArgumentNullException ? "Malformed URL" : e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }

        private void Wait()
        {
            m_Task.Wait();
        }

        public string error
        {
            get
            {
                Wait();
                return m_Error;
            }
        }

        public byte[] bytes
        {
            get
            {
                Wait();
                return m_Bytes ?? new byte[0];
            }
        }

        public string text
        {
            get
            {
                return Encoding.UTF8.GetString(bytes);
            }
        }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public static string EscapeURL(string s)
        {
            return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8);
        }

        /// <summary>
        /// Nothing is released or stopped here, so the request runs on to its end, whereas Unity's
        /// Dispose aborts a request that is still running.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
    }

    public class UnityWebRequest : IDisposable
    {
        private WWW m_Request;
        private readonly byte[] m_Body;

        public string url { get; private set; }

        private UnityWebRequest(string url, byte[] body)
        {
            this.url = url;
            m_Body = body;
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            // The form sections are ignored and the request is sent with an empty body, whereas
            // Unity encodes the sections as multipart form data.
            return new UnityWebRequest(uri, new byte[0]);
        }

        public AsyncOperation Send()
        {
            m_Request = new WWW(url, m_Body, null);
            return new RequestOperation(m_Request);
        }

        public bool isError
        {
            get { return !string.IsNullOrEmpty(error); }
        }

        public string error
        {
            get { return m_Request == null ? null : m_Request.error; }
        }

        public void Dispose()
        {
        }

        private class RequestOperation : AsyncOperation
        {
            private readonly WWW m_Request;

            public RequestOperation(WWW request)
            {
                m_Request = request;
            }

            internal override bool Done
            {
                get { return m_Request.isDone; }
            }
        }
    }
}
