// Stand-in for the Unity engine: UnityEngine.WWW, an HTTP request that a coroutine can wait on.
// The request runs on a worker thread; the coroutine resumes once it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task m_task;
        byte[] m_bytes = new byte[0];
        string m_error;

        public WWW(string url) : this(url, (byte[])null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            m_task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = postData == null
                        ? await s_client.GetAsync(url)
                        : await s_client.PostAsync(url, new ByteArrayContent(postData));
                    m_bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode)
                        m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e)
                {
                    m_error = e.GetBaseException().Message;
                }
            });
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return m_task.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !m_task.IsCompleted; }
        }

        /// <summary>Blocks until the answer is in: the player loop does not let real time pass otherwise.</summary>
        internal void Wait()
        {
            m_task.Wait();
        }

        public string error
        {
            get { return isDone ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_bytes : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }
}
