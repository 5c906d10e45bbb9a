// Stands in for the game's servers (the protocol API, the update/notice/switch/redeem/rank form APIs, the
// payment and red-packet services, the egg time service): one HTTP/1.1 server on 127.0.0.1 that the game
// reaches through http_proxy, answering by path from its in-memory State.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public partial class GameServer
{
    class Req { public string Method, Path, Query; public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); public byte[] Body; }
    class Resp { public int Code = 200; public string Type = "application/json; charset=utf-8"; public byte[] Body; public string Extra = ""; public bool Cut; }

    TcpListener listener;
    public State State;
    public bool Verbose;
    public int Port { get; private set; }
    public string ProxyUrl { get { return "http://127.0.0.1:" + Port; } }

    public GameServer(string dataFile = null)
    {
        if (dataFile != null && !File.Exists(dataFile)) throw new FileNotFoundException("data file not found", dataFile);
        State = State.Load(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
    }

    public int Start(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var l = listener;
        new Thread(() => { while (true) { TcpClient c; try { c = l.AcceptTcpClient(); } catch { return; } ThreadPool.QueueUserWorkItem(_ => Serve(c)); } }) { IsBackground = true }.Start();
        return Port;
    }

    public void Stop() { if (listener != null) listener.Stop(); listener = null; }

    void Serve(TcpClient c)
    {
        using (c)
        {
            try
            {
                var net = c.GetStream();
                var input = new BufferedStream(net);
                var r = Read(input, net);
                if (r == null) return;
                Resp res;
                try { lock (State) res = Route(r); }
                catch (Exception e) { res = Text(500, "server error: " + e.Message); }
                if (Verbose) Console.WriteLine("GameServer: " + r.Method + " " + r.Path + " -> " + res.Code);
                var head = "HTTP/1.1 " + res.Code + " " + Reason(res.Code) + "\r\nContent-Type: " + res.Type + "\r\nContent-Length: " + res.Body.Length +
                    "\r\n" + res.Extra + "Connection: close\r\n\r\n";
                var hb = Encoding.ASCII.GetBytes(head);
                net.Write(hb, 0, hb.Length);
                if (r.Method != "HEAD") net.Write(res.Body, 0, res.Cut ? res.Body.Length / 2 : res.Body.Length); // Cut: the connection drops mid-body
                net.Flush();
                c.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception e) { if (Verbose) Console.WriteLine("GameServer: " + e.Message); }
        }
    }

    static string Reason(int code)
    {
        switch (code) { case 200: return "OK"; case 206: return "Partial Content"; case 400: return "Bad Request"; case 404: return "Not Found"; case 416: return "Range Not Satisfiable"; default: return "Error"; }
    }

    static string Line(Stream s)
    {
        var b = new List<byte>();
        int ch;
        while ((ch = s.ReadByte()) >= 0 && ch != '\n') b.Add((byte)ch);
        if (ch < 0 && b.Count == 0) return null;
        return Encoding.UTF8.GetString(b.ToArray()).TrimEnd('\r');
    }

    static void ReadExactly(Stream s, byte[] buf, int off, int n)
    {
        while (n > 0) { int k = s.Read(buf, off, n); if (k <= 0) throw new IOException("connection closed"); off += k; n -= k; }
    }

    // Request line in absolute form ("POST http://host:port/path?q HTTP/1.1") or origin form, headers, body
    // by Content-Length or chunked.
    static Req Read(Stream s, Stream net)
    {
        var first = Line(s);
        while (first == "") first = Line(s);
        if (first == null) return null;
        var parts = first.Split(' ');
        var r = new Req { Method = parts[0].ToUpperInvariant() };
        string target = parts.Length > 1 ? parts[1] : "/";
        if (!target.StartsWith("/"))
        {
            int scheme = target.IndexOf("://");
            if (scheme >= 0) target = target.Substring(scheme + 3);
            int slash = target.IndexOf('/');
            target = slash >= 0 ? target.Substring(slash) : "/";
        }
        int q = target.IndexOf('?');
        r.Path = q >= 0 ? target.Substring(0, q) : target;
        r.Query = q >= 0 ? target.Substring(q + 1) : "";
        if (r.Path.Length > 1) r.Path = r.Path.TrimEnd('/');
        string h;
        while (!string.IsNullOrEmpty(h = Line(s)))
        {
            int colon = h.IndexOf(':');
            if (colon > 0) r.Headers[h.Substring(0, colon).Trim()] = h.Substring(colon + 1).Trim();
        }
        string v;
        if (r.Headers.TryGetValue("Expect", out v) && v.ToLowerInvariant() == "100-continue")
        {
            var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
            net.Write(cont, 0, cont.Length);
        }
        var body = new MemoryStream();
        if (r.Headers.TryGetValue("Transfer-Encoding", out v) && v.ToLowerInvariant().Contains("chunked"))
        {
            while (true)
            {
                var size = Line(s).Split(';')[0].Trim();
                int n = Convert.ToInt32(size, 16);
                if (n == 0) { while (!string.IsNullOrEmpty(Line(s))) { } break; }
                var buf = new byte[n];
                ReadExactly(s, buf, 0, n);
                body.Write(buf, 0, n);
                Line(s);
            }
        }
        else if (r.Headers.TryGetValue("Content-Length", out v) && long.Parse(v) > 0)
        {
            var buf = new byte[long.Parse(v)];
            ReadExactly(s, buf, 0, buf.Length);
            body.Write(buf, 0, buf.Length);
        }
        r.Body = body.ToArray();
        return r;
    }

    static Resp Text(int code, string text) { return new Resp { Code = code, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) }; }

    // Form fields from the query string and the body: x-www-form-urlencoded or multipart/form-data.
    static Dictionary<string, string> Form(Req r)
    {
        var f = new Dictionary<string, string>();
        string type;
        r.Headers.TryGetValue("Content-Type", out type);
        type = type ?? "";
        int bi = type.IndexOf("boundary=");
        if (type.StartsWith("multipart/form-data") && bi >= 0)
        {
            var boundary = "--" + type.Substring(bi + 9).Trim('"', ' ');
            foreach (var part in Encoding.UTF8.GetString(r.Body).Split(new[] { boundary }, StringSplitOptions.None))
            {
                int sep = part.IndexOf("\r\n\r\n");
                var m = Regex.Match(sep < 0 ? "" : part.Substring(0, sep), "[;\\s]name=\"?([^\";\\r\\n]*)");
                if (!m.Success) continue;
                var name = m.Groups[1].Value;
                var val = part.Substring(sep + 4);
                f[name] = val.EndsWith("\r\n") ? val.Substring(0, val.Length - 2) : val;
            }
        }
        else Parse(f, Encoding.UTF8.GetString(r.Body));
        Parse(f, r.Query);
        return f;
    }

    static void Parse(Dictionary<string, string> f, string s)
    {
        foreach (var kv in s.Split('&'))
        {
            if (kv.Length == 0) continue;
            int eq = kv.IndexOf('=');
            var k = WebUtility.UrlDecode(eq >= 0 ? kv.Substring(0, eq) : kv);
            if (!f.ContainsKey(k)) f[k] = WebUtility.UrlDecode(eq >= 0 ? kv.Substring(eq + 1) : "");
        }
    }

    public static void Main(string[] args)
    {
        int port;
        if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port)) port = 8089;
        string data = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[++i]);
            else if (args[i] == "--data") data = args[++i];
        }
        var server = new GameServer(data) { Verbose = true };
        server.Start(port);
        Console.WriteLine("GameServer listening on " + server.ProxyUrl);
        // Runs until killed, or until standard input closes when it is a pipe (a background job's /dev/null or
        // a terminal does not count).
        string stdin = null;
        try { stdin = new FileInfo("/proc/self/fd/0").LinkTarget; } catch { }
        if (stdin != null && (stdin.StartsWith("pipe:") || stdin.StartsWith("socket:"))) { while (Console.In.ReadLine() != null) { } }
        else Thread.Sleep(Timeout.Infinite);
        server.Stop();
    }
}
