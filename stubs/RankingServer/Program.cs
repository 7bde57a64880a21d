// Stand-in for the game's ranking server, on 127.0.0.1 only: keeps each guid's name and best
// score in memory. A ranking or score request is answered with one line a player,
// "rank TAB score TAB name", best first; a name request with the name it stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

public class RankingServer
{
    private readonly Dictionary<string, string> names = new Dictionary<string, string>();
    private readonly Dictionary<string, float> scores = new Dictionary<string, float>();
    private readonly HttpListener listener = new HttpListener();

    public static void Main(string[] args)
    {
        var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new RankingServer(port);
        Console.WriteLine("Ranking server stand-in on http://127.0.0.1:" + port + "/");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }

    public RankingServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        listener.BeginGetContext(Serve, null);
    }

    public void Stop()
    {
        listener.Close();
    }

    private void Serve(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(Serve, null);
        }
        catch (Exception)
        {
            return; // stopped
        }
        var reply = Encoding.UTF8.GetBytes(Answer(context.Request.QueryString));
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.OutputStream.Write(reply, 0, reply.Length);
        context.Response.Close();
    }

    private string Answer(System.Collections.Specialized.NameValueCollection query)
    {
        lock (names)
        {
            var guid = query["guid"] ?? string.Empty;
            if (query["name"] != null)
            {
                names[guid] = query["name"];
            }
            switch (query["mode"])
            {
                case "name":
                    return names[guid];
                case "score":
                    var score = float.Parse(query["score"], CultureInfo.InvariantCulture);
                    scores[guid] = scores.ContainsKey(guid) ? Math.Max(scores[guid], score) : score;
                    break;
            }
            var rank = 0;
            return string.Concat(scores.OrderByDescending(s => s.Value).Select(s =>
                ++rank + "\t" + s.Value.ToString("0.00", CultureInfo.InvariantCulture) + "\t" + names[s.Key] + "\n"));
        }
    }
}
