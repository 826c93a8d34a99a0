// Stands in for the PC streaming server that the app connects to (streaming from a PC): it shares a
// folder over HTTP on loopback (/config, the list endpoint, the files with ranges, thumbnails,
// /outsidechain for a pushed link) and answers SSDP M-SEARCH requests for it.
// Usage: PcServer FOLDER [--port N] [--link URL] [--name NAME] [--version N]
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace PcServer;

// Field names follow the app's JsonUtility classes (src/VRPlayer/DataModels/AirPlayDataService.cs).
public class ServerConfig { public int version; public string address, serverName, serverUuid, listEndpoint; }
public class VideoEntry
{
    public string id, name, thumbnailPath, parentPath, path, filePath, hashValue;
    public long duration, fileSize;            // duration in seconds: the app multiplies by 1000
    public List<string> subtitles;
}
public class ListResult { public int code; public string message; public List<VideoEntry> result; }
public class OutsideChain { public string origin_url; public List<string> urls; }
public class OutsideChainResult { public int code; public string message; public OutsideChain result; }

public static class Program
{
    const string FilesPrefix = "/files/", ThumbPrefix = "/thumbnail/", ListPath = "/videos";
    static readonly string[] VideoExt = { ".mp4", ".m4v", ".mkv", ".mov", ".avi", ".wmv", ".flv", ".webm",
        ".ts", ".m2ts", ".mts", ".mpg", ".mpeg", ".3gp", ".rm", ".rmvb", ".vob" };
    static readonly string[] SubtitleExt = { ".srt", ".ass", ".ssa", ".vtt" };
    static readonly JsonSerializerOptions Json = new() { IncludeFields = true };
    static readonly ConcurrentDictionary<string, (long dur, string hash)> Probed = new();
    static readonly ConcurrentDictionary<string, byte[]> Thumbs = new();

    static string root, address, pendingLink;
    static ServerConfig config;
    static readonly object linkLock = new();

    public static int Main(string[] args)
    {
        int port = 20066, version = 1;
        string name = Environment.MachineName, folder = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[++i]); break;
                case "--link": pendingLink = args[++i]; break;
                case "--name": name = args[++i]; break;
                case "--version": version = int.Parse(args[++i]); break;
                default: folder = args[i]; break;
            }
        }
        if (folder == null || !Directory.Exists(folder))
        {
            Console.Error.WriteLine("usage: PcServer FOLDER [--port N] [--link URL] [--name NAME] [--version N]");
            return 2;
        }
        root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(folder));
        address = "http://127.0.0.1:" + port;
        config = new ServerConfig
        {
            version = version, address = address, serverName = name,
            serverUuid = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(name + "|" + root))).ToString(),
            listEndpoint = address + ListPath,
        };

        var listener = new HttpListener();
        listener.Prefixes.Add(address + "/");
        listener.Prefixes.Add("http://localhost:" + port + "/");
        try { listener.Start(); }
        catch (Exception e) { Console.Error.WriteLine("cannot listen on port " + port + ": " + e.Message); return 1; }

        new Thread(() => Ssdp(port)) { IsBackground = true }.Start();
        Console.WriteLine("sharing " + root);
        Console.WriteLine("listening on " + address + "/");
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        var res = ctx.Response;
        string rawPath = req.RawUrl ?? "/";
        int q = rawPath.IndexOfAny(new[] { '?', '#' });
        if (q >= 0) rawPath = rawPath.Substring(0, q);
        try
        {
            if (rawPath == "/config") SendJson(res, config);
            else if (rawPath == ListPath) SendJson(res, new ListResult { code = 1, message = "ok", result = ListVideos() });
            else if (rawPath == "/outsidechain") SendJson(res, TakeLink());
            else if (rawPath.StartsWith(FilesPrefix)) SendFile(req, res, Resolve(rawPath.Substring(FilesPrefix.Length)));
            else if (rawPath.StartsWith(ThumbPrefix)) SendThumbnail(res, Resolve(rawPath.Substring(ThumbPrefix.Length)));
            else res.StatusCode = 404;
        }
        catch (Exception e) when (e is IOException || e is HttpListenerException)
        {
            // the client went away in the middle of a body (players and ffprobe do that)
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            try { res.StatusCode = 500; } catch { }
        }
        Console.WriteLine(req.HttpMethod + " " + req.RawUrl + " " + res.StatusCode
            + (req.Headers["Range"] != null ? " (" + req.Headers["Range"] + ")" : ""));
        try { res.Close(); } catch { }
    }

    static void SendJson(HttpListenerResponse res, object value)
    {
        byte[] body = JsonSerializer.SerializeToUtf8Bytes(value, value.GetType(), Json);
        res.ContentType = "application/json; charset=utf-8";
        res.ContentLength64 = body.Length;
        res.OutputStream.Write(body);
    }

    static OutsideChainResult TakeLink()
    {
        lock (linkLock)
        {
            string link = pendingLink;
            pendingLink = null;
            return link == null
                ? new OutsideChainResult { code = 5006, message = "no link" }
                : new OutsideChainResult { code = 1, message = "ok", result = new OutsideChain { origin_url = link, urls = new List<string> { link } } };
        }
    }

    // URL path (escaped, relative to a prefix) to a file inside the shared folder, or null.
    static string Resolve(string escaped)
    {
        var parts = escaped.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString);
        string full = Path.GetFullPath(Path.Combine(root, string.Join('/', parts)));
        string inside = root.EndsWith(Path.DirectorySeparatorChar) ? root : root + Path.DirectorySeparatorChar;
        return full.StartsWith(inside) && File.Exists(full) ? full : null;
    }

    static string UrlPath(string file) =>
        FilesPrefix + string.Join('/', Path.GetRelativePath(root, file).Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString));

    static List<VideoEntry> ListVideos()
    {
        var list = new List<VideoEntry>();
        var files = Directory.EnumerateFiles(root, "*", new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true })
            .Where(f => VideoExt.Contains(Path.GetExtension(f).ToLowerInvariant()))
            .OrderBy(f => f, StringComparer.Ordinal);
        foreach (string file in files)
        {
            var info = new FileInfo(file);
            string dir = info.DirectoryName;
            string rel = Path.GetRelativePath(root, file);
            var (dur, hash) = Probed.GetOrAdd(file + "|" + info.Length + "|" + info.LastWriteTimeUtc.Ticks, _ => (Probe(file), Hash(file)));
            string urlPath = UrlPath(file);
            list.Add(new VideoEntry
            {
                id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(rel))).ToString(),
                name = info.Name,
                thumbnailPath = address + ThumbPrefix + urlPath.Substring(FilesPrefix.Length),
                duration = dur,
                parentPath = dir.Replace(Path.DirectorySeparatorChar, '/') + "/",
                path = urlPath,                 // read by servers of version 1 to 5, against address
                filePath = address + urlPath,   // read by servers of other versions, as is
                subtitles = Directory.EnumerateFiles(dir)
                    .Where(f => SubtitleExt.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToList(),
                hashValue = hash,
                fileSize = info.Length,
            });
        }
        return list;
    }

    static long Probe(string file)
    {
        string output = Run("ffprobe", new[] { "-v", "error", "-show_entries", "format=duration", "-of", "default=nw=1:nk=1", file }, out _);
        return double.TryParse(output?.Trim(), System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out double s) ? (long)Math.Round(s) : 0;
    }

    static string Hash(string file)
    {
        using var stream = File.OpenRead(file);
        return Convert.ToHexStringLower(SHA1.HashData(stream));
    }

    // Runs a tool and returns its standard output (text) and the same as bytes; null if it can't run.
    static string Run(string tool, string[] args, out byte[] bytes)
    {
        bytes = null;
        var psi = new ProcessStartInfo(tool) { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string a in args) psi.ArgumentList.Add(a);
        try
        {
            using var p = Process.Start(psi);
            var err = p.StandardError.ReadToEndAsync();
            using var ms = new MemoryStream();
            p.StandardOutput.BaseStream.CopyTo(ms);
            p.WaitForExit();
            if (p.ExitCode != 0) { Console.Error.WriteLine(tool + ": " + err.Result.Trim()); return null; }
            bytes = ms.ToArray();
            return Encoding.UTF8.GetString(bytes);
        }
        catch (Exception e) { Console.Error.WriteLine(tool + ": " + e.Message); return null; }
    }

    static void SendThumbnail(HttpListenerResponse res, string file)
    {
        if (file == null) { res.StatusCode = 404; return; }
        var info = new FileInfo(file);
        string key = file + "|" + info.Length + "|" + info.LastWriteTimeUtc.Ticks;
        byte[] jpeg = Thumbs.GetOrAdd(key, _ =>
        {
            Run("ffmpeg", new[] { "-v", "error", "-ss", "1", "-i", file, "-frames:v", "1", "-vf", "scale=320:-2", "-f", "image2pipe", "-c:v", "mjpeg", "-" }, out byte[] b);
            if (b == null || b.Length == 0) // shorter than a second
                Run("ffmpeg", new[] { "-v", "error", "-i", file, "-frames:v", "1", "-vf", "scale=320:-2", "-f", "image2pipe", "-c:v", "mjpeg", "-" }, out b);
            return b;
        });
        if (jpeg == null || jpeg.Length == 0) { Thumbs.TryRemove(key, out _); res.StatusCode = 404; return; }
        res.ContentType = "image/jpeg";
        res.ContentLength64 = jpeg.Length;
        res.OutputStream.Write(jpeg);
    }

    static void SendFile(HttpListenerRequest req, HttpListenerResponse res, string file)
    {
        if (file == null) { res.StatusCode = 404; return; }
        using var stream = File.OpenRead(file);
        long length = stream.Length, start = 0, end = length - 1;
        res.Headers["Accept-Ranges"] = "bytes";
        res.ContentType = ContentType(file);
        string range = req.Headers["Range"];
        if (range != null && range.StartsWith("bytes=") && !range.Contains(','))
        {
            string[] se = range.Substring(6).Split('-');
            bool ok = se.Length == 2;
            if (ok && se[0].Trim() == "") // suffix: the last N bytes
            {
                ok = long.TryParse(se[1], out long n) && n > 0;
                start = Math.Max(0, length - n);
            }
            else if (ok)
            {
                ok = long.TryParse(se[0], out start) && (se[1].Trim() == "" || long.TryParse(se[1], out end));
                end = Math.Min(end, length - 1);
            }
            if (!ok || start >= length || start > end)
            {
                res.StatusCode = 416;
                res.Headers["Content-Range"] = "bytes */" + length;
                return;
            }
            res.StatusCode = 206;
            res.Headers["Content-Range"] = "bytes " + start + "-" + end + "/" + length;
        }
        long count = Math.Max(0, end - start + 1);
        res.ContentLength64 = count;
        if (req.HttpMethod == "HEAD") return;
        stream.Seek(start, SeekOrigin.Begin);
        byte[] buffer = new byte[64 * 1024];
        while (count > 0)
        {
            int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
            if (n <= 0) break;
            res.OutputStream.Write(buffer, 0, n);
            count -= n;
        }
    }

    static string ContentType(string file) => Path.GetExtension(file).ToLowerInvariant() switch
    {
        ".mp4" or ".m4v" => "video/mp4",
        ".mkv" => "video/x-matroska",
        ".webm" => "video/webm",
        ".mov" => "video/quicktime",
        ".avi" => "video/x-msvideo",
        ".ts" or ".m2ts" or ".mts" => "video/mp2t",
        ".mpg" or ".mpeg" or ".vob" => "video/mpeg",
        ".vtt" => "text/vtt",
        ".srt" or ".ass" or ".ssa" => "text/plain",
        _ => "application/octet-stream",
    };

    // SSDP: answers M-SEARCH for the local streaming server type (or ssdp:all) with a unicast
    // reply to the sender, whose LOCATION is this server's /config.
    static void Ssdp(int port)
    {
        UdpClient udp;
        try
        {
            udp = new UdpClient(AddressFamily.InterNetwork);
            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, 1900));
            udp.JoinMulticastGroup(IPAddress.Parse("239.255.255.250"), IPAddress.Loopback);
        }
        catch (Exception e)
        {
            Console.WriteLine("ssdp: not answering, cannot use udp port 1900: " + e.Message);
            return;
        }
        Console.WriteLine("ssdp: answering on 239.255.255.250:1900");
        while (true)
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            byte[] data;
            try { data = udp.Receive(ref from); } catch (SocketException) { continue; }
            string[] lines = Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).ToArray();
            if (lines.Length == 0 || !lines[0].StartsWith("M-SEARCH", StringComparison.OrdinalIgnoreCase)) continue;
            string st = lines.Where(l => l.StartsWith("ST:", StringComparison.OrdinalIgnoreCase))
                .Select(l => l.Substring(3).Trim()).FirstOrDefault();
            if (st == null || !(st == "ssdp:all" || st.EndsWith(":localstreamingserver:1", StringComparison.OrdinalIgnoreCase))) continue;
            // "LOCATION: " in capitals with one space: the app strips exactly that prefix.
            string reply = "HTTP/1.1 200 OK\r\n" +
                           "CACHE-CONTROL: max-age=1800\r\n" +
                           "EXT:\r\n" +
                           "LOCATION: " + address + "/config\r\n" +
                           "SERVER: PcServer/1.0 UPnP/1.0\r\n" +
                           "ST: " + st + "\r\n" +
                           "USN: uuid:" + config.serverUuid + "::" + st + "\r\n" +
                           "\r\n";
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            // multicast sent over lo leaves with source 0.0.0.0: answer on loopback then
            if (from.Address.Equals(IPAddress.Any)) from = new IPEndPoint(IPAddress.Loopback, from.Port);
            try { udp.Send(bytes, bytes.Length, from); } catch (SocketException e) { Console.WriteLine("ssdp: reply failed: " + e.Message); }
            Console.WriteLine("SSDP M-SEARCH from " + from + " ST " + st + " -> LOCATION " + address + "/config");
        }
    }
}
