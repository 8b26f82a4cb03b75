// Stand-in for the game's score server, not the real one: on loopback it takes SubmitScore's request
// (?name=NAME&score=N), keeps each name's best score and answers with the table, best first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class ScoreServer
{
    public static readonly Dictionary<string, int> scores = new Dictionary<string, int>();

    static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 5180);
        Thread.Sleep(Timeout.Infinite);
    }

    // Answers on a thread of its own until the listener stops.
    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() => { try { while (true) Answer(listener.GetContext()); } catch (HttpListenerException) { } }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context)
    {
        string name = context.Request.QueryString["name"], table = "name and score wanted";
        lock (scores)
            if (!string.IsNullOrEmpty(name) && int.TryParse(context.Request.QueryString["score"], out int score))
            {
                scores[name] = Math.Max(scores.GetValueOrDefault(name, score), score);
                table = string.Concat(scores.OrderByDescending(p => p.Value).Select(p => p.Key + " " + p.Value + "\n"));
            }
            else context.Response.StatusCode = 400;
        Console.Write(table);
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(table));
        context.Response.Close();
    }
}
