// Stands in for UnityEngine.WWW. The device is offline: a request ends at once with an error. When the environment
// variable WWW_REDIRECT is set (e.g. http://127.0.0.1:8080), the request goes to that base instead (same path and
// query) and is done when the answer is in.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;

        public WWW(string url)
        {
            string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
            if (string.IsNullOrEmpty(redirect))
            {
                m_error = "Cannot connect to destination host: the device is offline";
                m_done = true;
                return;
            }
            string target = redirect.TrimEnd('/') + new Uri(url).PathAndQuery;
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage answer = await s_client.GetAsync(target);
                    m_bytes = await answer.Content.ReadAsByteArrayAsync();
                    if (!answer.IsSuccessStatusCode) m_error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
                }
                catch (Exception e) { m_error = e.Message; }
                m_done = true;
            });
        }

        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_done ? m_bytes ?? new byte[0] : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public void Dispose() { }
    }
}
