// Stand-in for the journal's JSON content service, which can't be had here. It answers the app's
// calls on 127.0.0.1 from journal.json: "{year}" and "{year-N}" in the data stand for the current
// year (less N) when the service answers, and "{host}" for the address it was asked on.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace JournalService
{
    public class JournalService
    {
        static readonly string[] ListingFields = { "ItemId", "Name", "ArticleTitle", "AuthorString", "FormattedPostedDate", "DOI", "Citation", "KickerName", "ArticleUrl" };
        static readonly string[] IssueFields = { "ItemId", "Name", "IssueName", "VolumeIssue", "CoverImage" };

        readonly HttpListener listener = new HttpListener();
        readonly string dataText;
        readonly ConcurrentDictionary<string, int> pdfLoads = new ConcurrentDictionary<string, int>();

        /// <summary>Every request's method and path, in order of arrival.</summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public string Address { get; }

        JournalService(int port)
        {
            dataText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "journal.json"));
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
        }

        public static JournalService Start(int port)
        {
            var service = new JournalService(port);
            service.listener.Start();
            Task.Run(service.Serve);
            return service;
        }

        public void Stop()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            var service = Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("Journal service stand-in serving " + service.Address);
            Thread.Sleep(Timeout.Infinite);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            Requests.Enqueue(request.HttpMethod + " " + request.Url.AbsolutePath);
            try
            {
                var year = DateTime.UtcNow.Year;
                var text = Regex.Replace(dataText, @"\{year(-(\d+))?\}", m => (year - (m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0)).ToString());
                var data = JsonNode.Parse(text.Replace("{host}", request.Url.Authority)).AsObject();
                string pdfTitle = null;
                var result = Route(data, request, ref pdfTitle);
                if (pdfTitle == null && result == null)
                {
                    response.StatusCode = 404;
                }
                else
                {
                    // Headers and body leave in one write, so the answer is not split on the wire.
                    var bytes = pdfTitle != null ? MakePdf(pdfTitle) : Encoding.UTF8.GetBytes(result.ToJsonString());
                    response.ContentType = pdfTitle != null ? "application/pdf" : "application/json; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.Close(bytes, false);
                    return;
                }
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            response.Close();
        }

        /// <summary>
        /// The envelope for the call, or null for an unknown path or id. A PDF path sets pdfTitle
        /// instead.
        /// </summary>
        JsonObject Route(JsonObject data, HttpListenerRequest request, ref string pdfTitle)
        {
            var path = request.Url.AbsolutePath;
            var parts = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            var call = parts[0].ToLowerInvariant();
            var articles = data["articles"].AsArray().Select(a => a.AsObject()).ToList();
            var issues = data["issues"].AsArray().Select(i => i.AsObject()).ToList();
            Func<string, JsonObject> article = id => articles.FirstOrDefault(a => (string)a["ItemId"] == id);
            Func<JsonObject, string> pdfPath = a => ((string)a["PdfUrl"]).Replace("http://" + request.Url.Authority, "").TrimStart('/');

            var pdf = articles.FirstOrDefault(a => (string)a["PdfUrl"] != "" && string.Equals(pdfPath(a), path.TrimStart('/'), StringComparison.OrdinalIgnoreCase));
            if (pdf != null)
            {
                pdfTitle = (string)pdf["ArticleTitle"];
                return null;
            }

            if (request.HttpMethod == "POST" && call == "isarticlefree" && parts.Length == 1)
            {
                var posted = JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd());
                var free = article((string)posted["articleId"]);
                return free == null ? null : Envelope("IsArticleFreeResult", free["Free"].DeepClone());
            }

            var appCalls = new[] { "getappsettings", "getarticlewebviewresources", "getcurrentissue", "getissuesbyyear", "hasaccessbysubid", "getadvancedreleaseitems", "getonlineonlyitems", "getsearchresults", "getabout", "getcontactus", "getads" };
            if (request.HttpMethod != "GET" || parts.Length < 2 || (appCalls.Contains(call) && parts[1] != (string)data["appId"]))
                return null;
            var settings = data["settings"];
            var argument = parts.Length > 2 ? parts[2] : null;

            switch (call + "/" + (parts.Length - 1))
            {
                case "getappsettings/1":
                    return Envelope("GetAppSettingsResult", settings.DeepClone());
                case "getarticlewebviewresources/1":
                    return Envelope("GetArticleWebViewResourcesResult", settings["articleWebViewResource"].DeepClone());
                case "getcurrentissue/1":
                    return Envelope("GetCurrentIssueResult", Pick(issues.Last(), IssueFields));
                case "getissuesbyyear/2":
                    return Envelope("GetIssuesByYearResult", new JsonArray(issues.Where(i => (string)i["Year"] == argument).Select(i => (JsonNode)Pick(i, IssueFields)).ToArray()));
                case "getarticlelistbyissue/1":
                    var issue = issues.FirstOrDefault(i => (string)i["ItemId"] == parts[1]);
                    return issue == null ? null : Envelope("GetArticleListByIssueResult", Listings(issue["Articles"].AsArray().Select(id => article((string)id))));
                case "getarticleabstract/1":
                    var abstracted = article(parts[1]);
                    return abstracted == null ? null : Envelope("GetArticleAbstractResult", (string)abstracted["Abstract"]);
                case "hasaccessbysubid/2":
                    // The subscription check always refuses: no number is known to the stand-in.
                    return Envelope("HasAccessBySubIdResult", "This subscription number could not be verified.");
                case "getarticlebysubid/2":
                    var content = article(parts[1]);
                    return content == null ? null : Envelope("GetArticlebySubIdResult", Pick(content, "ItemId", "Name", "FullText", "PdfUrl"));
                case "recordpdfload/2":
                    if (article(parts[1]) == null)
                        return null;
                    return Envelope("RecordPdfLoadResult", pdfLoads.AddOrUpdate(parts[1], 1, (id, count) => count + 1).ToString());
                case "getadvancedreleaseitems/1":
                    return Envelope("GetAdvancedReleaseItemsResult", Listings(data["advancedRelease"].AsArray().Select(id => article((string)id))));
                case "getonlineonlyitems/2":
                    var online = data["onlineOnly"].AsArray().Select(id => article((string)id)).Where(a => (string)a["Year"] == argument).ToList();
                    var years = new JsonArray();
                    if (online.Any())
                        years.Add(new JsonObject { ["Year"] = argument, ["ListArticleListing"] = Listings(online) });
                    return Envelope("GetOnlineOnlyItemsResult", years);
                case "getsearchresults/2":
                    return Envelope("GetSearchResultsResult", Listings(articles.Where(a => new[] { "ArticleTitle", "AuthorString", "Abstract" }
                        .Any(field => ((string)a[field]).Contains(argument, StringComparison.OrdinalIgnoreCase)))));
                case "getabout/1":
                    return Envelope("GetAboutResult", (string)data["about"]);
                case "getcontactus/1":
                    return Envelope("GetContactUsResult", (string)data["contactUs"]);
                case "getads/1":
                    return Envelope("GetAdSlotResult", (string)settings["dfpAdSlot"]);
            }
            return null;
        }

        static JsonObject Envelope(string name, JsonNode value)
        {
            return new JsonObject { [name] = value };
        }

        static JsonObject Pick(JsonObject item, params string[] fields)
        {
            var picked = new JsonObject();
            foreach (var field in fields)
                picked[field] = item[field]?.DeepClone();
            return picked;
        }

        static JsonArray Listings(System.Collections.Generic.IEnumerable<JsonObject> items)
        {
            return new JsonArray(items.Select(a => (JsonNode)Pick(a, ListingFields)).ToArray());
        }

        /// <summary>A one-page PDF that shows the title, with its cross-reference table.</summary>
        static byte[] MakePdf(string title)
        {
            var text = title.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var stream = "BT /F1 12 Tf 40 800 Td (" + text + ") Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.ASCII.GetByteCount(stream) + " >>\nstream\n" + stream + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = Encoding.ASCII.GetByteCount(pdf.ToString());
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
