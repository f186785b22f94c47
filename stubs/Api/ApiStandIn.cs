// Stand-in for the web APIs that TelmeNo's repositories call (directory, listings, events and
// exchange-rate hosts). It answers by path alone, whatever the host, so a proxy setting points the
// app at it; every answer is computed from data.json and the request.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace TelmeNo.Api
{
    public static class ApiStandIn
    {
        /// <summary>The free listings posted during this run, in order; a listing's id is its place.</summary>
        public static List<JsonNode> Listings { get; } = new List<JsonNode>();

        public static void Main(string[] args) => Create(args).Run();

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            var categories = data["categories"].AsArray();
            var townships = data["townships"].AsArray();
            var businesses = data["businesses"].AsArray();
            JsonNode TownshipOf(JsonNode business) => townships.FirstOrDefault(t => Same(Text(t, "Township_ID"), Text(business, "Township_ID")));

            app.MapGet("/api/Categories", (string catName) => Json(categories.Where(c => Has(Text(c, "Name"), catName))));
            app.MapGet("/api/Township", (string name) => Json(townships.Where(t => Has(Text(t, "Name"), name))));
            app.MapGet("/api/Brand", (string name) => Json(data["brands"].AsArray().Where(b => Has(Text(b, "BrandName"), name))));

            app.MapGet("/api/search", (string bizname, string catID, string tspID, string brandName, int? skipCount, int? takeCount) =>
            {
                var name = bizname?.Replace("''", "'");
                var found = businesses
                    .Where(b => Has(Text(b, "Name"), name) || Has(Text(b, "Name_Myanmar"), name))
                    .Where(b => string.IsNullOrEmpty(catID) || b["Categories"].AsArray().Any(c => Same((string)c, catID)))
                    .Where(b => string.IsNullOrEmpty(tspID) || Same(Text(b, "Township_ID"), tspID))
                    .Where(b => Has(Text(b, "BrandNames"), brandName))
                    .OrderByDescending(b => (decimal)b["Points"]).ThenBy(b => Text(b, "Name"))
                    .Skip(skipCount ?? 0).Take(takeCount ?? int.MaxValue);
                return Json(found.Select(b =>
                {
                    var dto = b.DeepClone().AsObject();
                    dto.Remove("Categories");
                    dto.Remove("Modified");
                    var township = TownshipOf(b);
                    dto["Township"] = Text(township, "Name");
                    dto["State"] = Text(township, "State");
                    var names = b["Categories"].AsArray().Select(c => categories.FirstOrDefault(k => Same(Text(k, "Category_ID"), (string)c))).Where(k => k != null).ToList();
                    dto["CatName"] = Text(names.FirstOrDefault(), "Name");
                    dto["CatNames"] = string.Join(", ", names.Select(k => Text(k, "Name")));
                    return (JsonNode)dto;
                }));
            });

            app.MapGet("/api/keyID={key}/version", (string key) =>
                Results.Text(new JsonObject { ["Version"] = Environment.GetEnvironmentVariable("LATEST_APP_VERSION") ?? Text(data, "version") }.ToJsonString(), "application/json"));

            app.MapPost("/api/keyID={key}/freelisting", async (string key, HttpRequest request) =>
            {
                var listing = await JsonNode.ParseAsync(request.Body);
                if (listing is not JsonObject)
                    return Results.BadRequest();
                lock (Listings)
                {
                    Listings.Add(listing);
                    return Results.Json(new { id = Listings.Count });
                }
            });

            app.MapGet("/{type}/{date}", (string type, string date) =>
            {
                if (!DateTime.TryParseExact(date, "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                    return Results.BadRequest();
                return Json(data["events"].AsArray()
                    .Where(e => Text(e, "type") == type && DateTime.Parse(Text(e, "end_date"), CultureInfo.InvariantCulture) >= day)
                    .Select(e => { var o = e.DeepClone().AsObject(); o.Remove("type"); return (JsonNode)o; }));
            });

            // The background sync: what was modified from one date to another, counted, then a page.
            IEnumerable<JsonNode> Modified(string from, string to) => businesses
                .Where(b => b["Modified"] != null
                    && string.CompareOrdinal(Text(b, "Modified"), from) >= 0 && string.CompareOrdinal(Text(b, "Modified"), to) <= 0)
                .OrderBy(b => (int)b["Business_ID"]);
            IEnumerable<JsonNode> Links(string from, string to) => Modified(from, to).SelectMany(b => b["Categories"].AsArray().Select((c, i) => (JsonNode)new JsonObject
            {
                ["BizCat_ID"] = (int)b["Business_ID"] * 10 + i + 1,
                ["Business_ID"] = (int)b["Business_ID"],
                ["Category_ID"] = (string)c,
                ["Main"] = i == 0 ? 1 : 0
            }));
            IResult Count(IEnumerable<JsonNode> nodes) => Json(new JsonNode[] { new JsonObject { ["TotalCount"] = nodes.Count() } });

            app.MapGet("/api/KeyID={key}/modifiedcount/{from}/{to}", (string from, string to) => Count(Modified(from, to)));
            app.MapGet("/api/KeyID={key}/modifieddate/{from}/{to}/{skip:int}/{take:int}", (string from, string to, int skip, int take) =>
                Json(Modified(from, to).Skip(skip).Take(take).Select(AdsBiz)));
            app.MapGet("/api/KeyID={key}/cats-count/{from}/{to}", (string from, string to) => Count(Links(from, to)));
            app.MapGet("/api/KeyID={key}/cats/{from}/{to}/{skip:int}/{take:int}", (string from, string to, int skip, int take) =>
                Json(Links(from, to).Skip(skip).Take(take)));

            JsonNode AdsBiz(JsonNode b)
            {
                var codes = new[] { ("A002", "Photos"), ("A003", "Specialization"), ("A005", "WorkingHour"), ("A008", "Website"), ("A009", "SocialProfile"),
                    ("A010", "GoogleMap"), ("A011", "VideoLink"), ("A013", "ProductService"), ("A014", "BusinessProfile") };
                var items = codes.Where(c => b[c.Item2] != null && (c.Item1 != "A008" || b[c.Item2].ToJsonString().Contains("www")))
                    .Select(c => new JsonObject { ["Code"] = c.Item1, ["Value"] = b[c.Item2].DeepClone() }.ToJsonString());
                return new JsonObject
                {
                    ["Advertisement_ID"] = (int)b["Business_ID"],
                    ["Name"] = Text(b, "Name"),
                    ["Name_Myanmar"] = Text(b, "Name_Myanmar"),
                    ["Name_Myanmar3"] = Text(b, "Name_Myanmar3"),
                    ["Phones"] = Text(b, "Phones"),
                    ["Address"] = Text(b, "Address"),
                    ["Emails"] = Text(b, "Emails"),
                    ["Township_ID"] = Text(b, "Township_ID"),
                    ["Township"] = Text(TownshipOf(b), "Name"),
                    ["Point"] = (decimal)b["Points"],
                    ["Website"] = Text(b["Website"]?[0], "URL"),
                    ["Logo"] = Text(b["Logo"]?[0], "src"),
                    ["PackageInfo"] = "[" + string.Join(", ", items) + "]"
                };
            }

            app.MapGet("/api/latest", () => Results.Text(data["exchange"].ToJsonString(), "application/json"));
            return app;
        }

        static string Text(JsonNode node, string key) => node?[key]?.GetValue<string>();

        static bool Has(string text, string part) => string.IsNullOrEmpty(part) || (text ?? "").Contains(part, StringComparison.OrdinalIgnoreCase);

        static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static IResult Json(IEnumerable<JsonNode> nodes) =>
            Results.Text(new JsonArray(nodes.Select(n => n.DeepClone()).ToArray()).ToJsonString(Unescaped), "application/json");

        static readonly JsonSerializerOptions Unescaped = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    }
}
