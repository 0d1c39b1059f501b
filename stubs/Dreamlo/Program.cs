// Replacement for the dreamlo leaderboard web service: a small HTTP server on 127.0.0.1 for the
// three calls that LeaderBoardClient makes, on the boards whose key pairs boards.txt lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class Program
{
    // dotnet run --project stubs/Dreamlo -- PORT
    public static void Main(string[] args)
    {
        DreamloServer server = new DreamloServer(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "boards.txt"));
        server.Start();
        Console.WriteLine("dreamlo replacement on http://127.0.0.1:" + args[0] + "/lb/");
        Thread.Sleep(Timeout.Infinite);
    }
}

public class DreamloServer
{
    class Entry
    {
        public string name;
        public int score;
        public int seconds;
        public string text;
        public string date;
    }

    HttpListener listener = new HttpListener();
    Dictionary<string, string> publicKeyOf = new Dictionary<string, string>();
    /// <summary>
    /// Boards live only in memory and start empty on each run, unlike the dreamlo service, which
    /// keeps its leaderboards. Only boards listed in the file exist.
    /// </summary>
    Dictionary<string, Dictionary<string, Entry>> boards = new Dictionary<string, Dictionary<string, Entry>>();

    /// <summary>
    /// Serves http://127.0.0.1:PORT/lb/ for the boards of the file's `PRIVATE PUBLIC` lines.
    /// </summary>
    public DreamloServer(int port, string boardsFile)
    {
        foreach (string line in File.ReadAllLines(boardsFile).Where(l => l.Trim() != ""))
        {
            string[] keys = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            publicKeyOf[keys[0]] = keys[1];
            boards[keys[1]] = new Dictionary<string, Entry>();
        }
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/lb/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string[] parts = context.Request.Url.AbsolutePath.Substring("/lb/".Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
            string answer;
            lock (boards)
            {
                answer = Answer(parts);
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = answer.StartsWith("ERROR") ? 404 : 200;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Answer(string[] p)
    {
        if (p.Length == 6 && p[1] == "add" && publicKeyOf.TryGetValue(p[0], out string publicKey))
        {
            Dictionary<string, Entry> board = boards[publicKey];
            int score = int.Parse(p[3]);
            // Like dreamlo, a name keeps its entry with the higher score.
            if (!board.TryGetValue(p[2], out Entry old) || old.score < score)
            {
                board[p[2]] = new Entry
                {
                    name = p[2], score = score, seconds = int.Parse(p[4]), text = p[5],
                    date = DateTime.Now.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture)
                };
            }
            return "OK";
        }
        if (p.Length == 3 && boards.TryGetValue(p[0], out Dictionary<string, Entry> entries))
        {
            if (p[1] == "json-seconds-asc")
            {
                List<Entry> list = entries.Values.OrderBy(e => e.seconds).Take(int.Parse(p[2])).ToList();
                return JsonSerializer.Serialize(new { dreamlo = new { leaderboard = new { entry = list } } }, new JsonSerializerOptions { IncludeFields = true });
            }
            if (p[1] == "pipe-get")
            {
                return entries.TryGetValue(p[2], out Entry e) ? string.Join("|", e.name, e.score, e.seconds, e.text, e.date) : "";
            }
        }
        return "ERROR: unknown request";
    }
}
