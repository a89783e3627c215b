// Stand-in for the game's level server, which cannot be had here: a small HttpListener on 127.0.0.1:8765 that
// answers from the files of levels/: getLevels.php with list.txt, downloadLevel.php?levelID=N with N.txt and
// songs/NAME with songs/NAME; 404 where there is no such file.
using System;
using System.IO;
using System.Net;
using System.Threading;

public static class LevelServer
{
    public const string address = "http://127.0.0.1:8765/";
    static readonly string levels = Path.Combine(AppContext.BaseDirectory, "levels");

    public static void Main()
    {
        Start();
        Console.WriteLine("Level server on " + address + ", serving " + levels);
        Thread.Sleep(Timeout.Infinite);
    }

    public static void Start()
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                Answer(listener.GetContext());
            }
        }) { IsBackground = true }.Start();
    }

    static void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        string file = path == "/getLevels.php" ? "list.txt"
            : path == "/downloadLevel.php" ? Path.GetFileName(context.Request.QueryString["levelID"] ?? "") + ".txt"
            : path.StartsWith("/songs/") ? Path.Combine("songs", Path.GetFileName(path)) : "";
        file = Path.Combine(levels, file);
        if (File.Exists(file))
        {
            byte[] body = File.ReadAllBytes(file);
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
        else
        {
            context.Response.StatusCode = 404;
        }
        context.Response.Close();
    }
}
