// Stand-in for the Unity engine (UnityEngine.WWW): a real HTTP request (POST with postData, GET without) made
// with HttpClient on a worker thread; a coroutine yielding it resumes when isDone.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly byte[] empty = new byte[0];

        private volatile bool done;
        private string errorText;
        private byte[] data = empty;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Send(url, postData, headers));
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        // null on a 2xx answer (and while running), else "<code> <reason>" or a connection message, as Unity's.
        public string error
        {
            get { return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return done ? data : empty; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        private async Task Send(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                    }
                    bool contentType = false;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                            {
                                continue;
                            }
                            if (request.Content == null)
                            {
                                request.Content = new ByteArrayContent(empty);
                            }
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                            contentType |= string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase);
                        }
                    }
                    if (postData != null && !contentType)
                    {
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (HttpRequestException e)
            {
                SocketException socket = e.InnerException as SocketException;
                if (socket != null && socket.SocketErrorCode == SocketError.HostNotFound)
                {
                    errorText = "Cannot resolve destination host";
                }
                else
                {
                    errorText = socket != null ? "Cannot connect to destination host" : e.Message;
                }
            }
            catch (TaskCanceledException)
            {
                errorText = "Request timeout";
            }
            catch (Exception e)
            {
                errorText = e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
