// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers the game's
// requests. A request is dispatched by its path (the part after the server's address) to the
// handler registered for it in m_handlers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
    readonly Dictionary<string, Func<HttpListenerRequest, string>> m_handlers = new Dictionary<string, Func<HttpListenerRequest, string>>();
    HttpListener m_listener;
    Thread m_thread;

    public GameServer()
    {
        // The current UTC time, in the round-trip form ("2024-05-01T12:00:00.0000000Z").
        m_handlers["time"] = request => DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
    }

    public void Start(int port)
    {
        m_listener = new HttpListener();
        m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        m_listener.Start();
        m_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
        m_thread.Start();
    }

    public void Stop()
    {
        m_listener.Close();
        m_thread.Join();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = m_listener.GetContext();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        Func<HttpListenerRequest, string> handler;
        string path = context.Request.Url.AbsolutePath.Trim('/');
        if (m_handlers.TryGetValue(path, out handler))
        {
            byte[] body = Encoding.UTF8.GetBytes(handler(context.Request));
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }
}
