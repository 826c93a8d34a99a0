// Stands in for the video backend server that the app reaches through
// VRPlayer.Constants.HttpConstant.SERVER_ADDRESS (catalogue, play counts, tutorial video, hot links,
// link parsing) and VR_PLAY_MODE (best play mode, metadata upload). A loopback HTTP server that
// answers from a JSON data file, serves the files its links name, and keeps what is posted to it.
// Usage: Backend PORT [DATAFILE] [UPLOADSFILE]   (DATAFILE defaults to data.json beside the program;
// UPLOADSFILE, if given, gets one JSON line per metadata upload; else each is printed.)
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;

if (args.Length < 1 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: Backend PORT [DATAFILE] [UPLOADSFILE]");
    return 2;
}
var dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.json");
var dataFolder = Path.GetDirectoryName(Path.GetFullPath(dataPath))!;
var uploadsPath = args.Length > 2 ? args[2] : null;
var baseUrl = $"http://127.0.0.1:{port}/";
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var urlKeys = new HashSet<string> { "url", "urls", "thumb", "icon", "cover_image", "origin_url" };
var gate = new object();

// The data file may give links relative to this server ("/media/a.mp4"); they are made absolute,
// and the server answers them with the file of that path under the data file's folder.
var data = JsonNode.Parse(File.ReadAllText(dataPath))!.AsObject();
Resolve(data);

var listener = new HttpListener();
listener.Prefixes.Add(baseUrl);
listener.Prefixes.Add($"http://localhost:{port}/");
listener.Start();
Console.WriteLine($"listening on {baseUrl}");
while (true)
{
    var ctx = await listener.GetContextAsync();
    _ = Task.Run(() => Handle(ctx));
}

async Task Handle(HttpListenerContext ctx)
{
    var req = ctx.Request;
    var raw = req.RawUrl ?? "/";
    int status;
    try
    {
        int q = raw.IndexOf('?');
        // The app builds some URLs as SERVER_ADDRESS + "/path", so repeated slashes collapse.
        var path = Regex.Replace(q < 0 ? raw : raw[..q], "/{2,}", "/");
        var query = HttpUtility.ParseQueryString(q < 0 ? "" : raw[(q + 1)..]);
        var segs = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
        var body = "";
        if (req.HasEntityBody)
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = await r.ReadToEndAsync();
        JsonNode? reply;
        lock (gate) (status, reply) = Route(req.HttpMethod, segs, query, body, path);
        var bytes = reply == null ? [] : Encoding.UTF8.GetBytes(reply.ToJsonString(json));
        var file = Path.Combine([dataFolder, .. segs]);
        if (status == 404 && reply == null && File.Exists(file)) (status, bytes) = (200, await File.ReadAllBytesAsync(file));
        ctx.Response.StatusCode = status;
        if (reply != null) ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        await ctx.Response.OutputStream.WriteAsync(bytes);
    }
    catch (Exception e)
    {
        status = 500;
        Console.WriteLine($"error: {e.Message}");
        try { ctx.Response.StatusCode = 500; } catch { }
    }
    try { ctx.Response.Close(); } catch { }
    Console.WriteLine($"{req.HttpMethod} {raw} -> {status}");
}

(int, JsonNode?) Route(string method, string[] s, NameValueCollection q, string body, string path)
{
    (int, JsonNode?) notFound = (404, null), notAllowed = (405, null);
    bool get = method == "GET", post = method == "POST";
    switch (s)
    {
        case ["webvideo", "categories"]:
            if (!get) return notAllowed;
            var tabs = List("tabs");
            return (200, new JsonObject { ["count"] = tabs.Count, ["max_page_num"] = data["max_page_num"]?.DeepClone(), ["results"] = new JsonArray(tabs.Select(t => t.DeepClone()).ToArray()) });

        case ["webvideo", "webvideos"]:
            if (!get) return notAllowed;
            var ids = (q["category_ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return Page(List("videos").Where(v => ids.Contains(Str(v, "category"))), q, path);

        case ["webvideo", "play", var id]:
            if (!post) return notAllowed;
            if (Video(id) is not JsonObject played) return notFound;
            played["play_count"] = (played["play_count"]?.GetValue<int>() ?? 0) + 1;
            return (200, new JsonObject { ["id"] = id, ["play_count"] = played["play_count"]!.GetValue<int>() });

        case ["video", "videos", var id]:
            if (!get) return notAllowed;
            return Video(id) is JsonObject video ? (200, video.DeepClone()) : notFound;

        case ["guide", "video"]:
            if (!get) return notAllowed;
            return data["guide"]?[q["lang"] ?? ""] is JsonObject guide ? (200, guide.DeepClone()) : notFound;

        case ["videolink", "hotvideolinks"]:
            if (!get) return notAllowed;
            return Page(List("hot_links"), q, path, true);

        case ["videolink", "parse"]:
            if (!get) return notAllowed;
            // The app sends the link reversed; turn it back.
            var link = new string((q["url"] ?? "").Reverse().ToArray());
            if (!Uri.TryCreate(link, UriKind.Absolute, out var u) || (u.Scheme != "http" && u.Scheme != "https"))
                return (200, new JsonObject { ["code"] = 5002, ["message"] = "invalid link", ["result"] = null });
            var entry = List("links").FirstOrDefault(l => Str(l, "origin_url") == link);
            if (entry == null)
                return (200, new JsonObject { ["code"] = 5006, ["message"] = "link not supported", ["result"] = null });
            return (200, new JsonObject { ["code"] = 0, ["message"] = "ok", ["result"] = entry.DeepClone() });

        case ["api", "v1", "video-best-play-mode"]:
            if (!get) return notAllowed;
            var modes = data["play_modes"] as JsonObject;
            var result = new JsonArray();
            // Every hash asked for gets an entry; one without a known mode is "unknown" (the app
            // reports the share of those).
            foreach (var h in (q["v_hash_ids"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct())
                result.Add(new JsonObject { ["v_hash_id"] = h, ["play_mode"] = modes?[h]?.DeepClone() ?? "unknown" });
            return (200, new JsonObject { ["result"] = result });

        case ["api", "v1", "upload-metadata"]:
            if (!post) return notAllowed;
            var form = HttpUtility.ParseQueryString(body);
            var metadata = Decrypt(form["data"], form["iv"], form["sign"]);
            var record = new JsonObject
            {
                ["received"] = DateTime.UtcNow.ToString("o"),
                ["data"] = form["data"], ["iv"] = form["iv"], ["sign"] = form["sign"],
                ["metadata"] = metadata,
            };
            if (uploadsPath != null) File.AppendAllText(uploadsPath, record.ToJsonString(json) + "\n");
            else Console.WriteLine("upload: " + record.ToJsonString(json));
            return metadata != null
                ? (200, new JsonObject { ["code"] = 0, ["message"] = "ok" })
                : (400, new JsonObject { ["code"] = 400, ["message"] = "data, iv or sign do not match" });
    }
    return notFound;
}

// DRF-style page: count, absolute next/previous links back to this server, results. With
// firstAfterLast (hot links) the last page's next is the first page, as the app asks for more.
(int, JsonNode?) Page(IEnumerable<JsonNode> all, NameValueCollection q, string path, bool firstAfterLast = false)
{
    var items = all.ToList();
    int size = int.TryParse(q["page_size"], out var z) && z > 0 ? Math.Min(z, 100) : 10;
    int page = q["page"] == null ? 1 : int.TryParse(q["page"], out var p) ? p : 0;
    int pages = Math.Max(1, (items.Count + size - 1) / size);
    if (page < 1 || page > pages) return (404, new JsonObject { ["detail"] = "Invalid page." });
    string Link(int n)
    {
        var next = HttpUtility.ParseQueryString(q.ToString() ?? "");
        next["page"] = n.ToString();
        return baseUrl + path.TrimStart('/') + "?" + next;
    }
    return (200, new JsonObject
    {
        ["count"] = items.Count,
        ["next"] = page < pages ? Link(page + 1) : firstAfterLast ? Link(1) : null,
        ["previous"] = page > 1 ? Link(page - 1) : null,
        ["results"] = new JsonArray(items.Skip((page - 1) * size).Take(size).Select(n => n.DeepClone()).ToArray()),
    });
}

// The upload is AES-128-CBC under an all-zero key, with the hex IV beside it and the hex SHA-256
// of the plain JSON as its sign; gives the JSON, or null when any of it does not match.
JsonNode? Decrypt(string? data64, string? ivHex, string? sign)
{
    try
    {
        using var aes = Aes.Create();
        aes.Key = new byte[16];
        var plain = aes.DecryptCbc(Convert.FromBase64String(data64!), Convert.FromHexString(ivHex!));
        if (!Convert.ToHexString(SHA256.HashData(plain)).Equals(sign, StringComparison.OrdinalIgnoreCase)) return null;
        return JsonNode.Parse(plain);
    }
    catch (Exception) { return null; }
}

List<JsonNode> List(string key) => (data[key] as JsonArray ?? []).Where(n => n != null).Select(n => n!).ToList();
JsonObject? Video(string id) => List("videos").FirstOrDefault(v => Str(v, "id") == id) as JsonObject;
string? Str(JsonNode n, string key) => n[key] is JsonValue v ? v.ToString() : null;
string Abs(string s) => s.StartsWith('/') && !s.StartsWith("//") ? baseUrl + s[1..] : s;

void Resolve(JsonNode? n)
{
    if (n is JsonArray arr) foreach (var c in arr) Resolve(c);
    if (n is not JsonObject o) return;
    foreach (var k in o.Select(p => p.Key).ToList())
    {
        if (!urlKeys.Contains(k)) Resolve(o[k]);
        else if (o[k] is JsonValue v && v.TryGetValue<string>(out var s)) o[k] = Abs(s);
        else if (o[k] is JsonArray a)
            for (int i = 0; i < a.Count; i++)
                if (a[i] is JsonValue w && w.TryGetValue<string>(out var t)) a[i] = Abs(t);
                else Resolve(a[i]);
    }
}
