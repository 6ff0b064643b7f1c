using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for one test: its own save folder, the log captured, and the start's typed
/// commands to drive it, as the start does.
/// </summary>
public class World : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "rabbit-tests-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public readonly List<string> Errors = new List<string>();
    readonly StringWriter m_out = new StringWriter();
    readonly Commands m_commands;

    /// <summary>A player who has seen the board's tutorial level and companion tutorial, so levels play as chosen.</summary>
    public World(string scene = null)
    {
        Player.Reset();
        Player.SavePath = SaveDir;
        GameSaveManager.Singleton.SetInt("tut_ever_shown", 1);
        GameSaveManager.Singleton.SetInt("tut_gift_showed", 1);
        GameSaveManager.Singleton.Resave();
        Player.LogHandler = (type, msg) =>
        {
            if (type == LogType.Log || type == LogType.Warning)
                Log.Add(msg);
            else
                Errors.Add(type + ": " + msg);
        };
        m_commands = new Commands(m_out);
        if (scene != null)
            Load(scene);
    }

    public void Load(string scene)
    {
        Player.LoadScene(scene);
        Player.Frame();
    }

    /// <summary>Like quitting and starting again: everything goes, the save folder stays.</summary>
    public void Restart(string scene)
    {
        Player.Reset();
        Player.SavePath = SaveDir;
        Load(scene);
    }

    /// <summary>Runs typed commands as the start reads them; returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        m_out.GetStringBuilder().Clear();
        foreach (string l in lines)
            m_commands.Run(l);
        return m_out.ToString();
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts the game server stand-in on a free loopback port and points the game at it.</summary>
    public static GameServer StartServer()
    {
        int port = FreePort();
        TimeManagerTD.ServerAddress = "http://127.0.0.1:" + port + "/";
        GameServer server = new GameServer();
        server.Start(port);
        return server;
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public void NoErrors()
    {
        Assert.True(Errors.Count == 0, string.Join("\n", Errors));
    }

    public void Dispose()
    {
        Player.Reset();
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }
}
