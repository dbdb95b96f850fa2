// Stand-in for the LiveCapture REST back end, for local runs and tests: it serves the routes the
// desktop program calls, with the JSON shapes it reads, and keeps everything in memory. Accounts,
// states, cities, the recordings' categories, the latest build and its installer come from
// appsettings.json (section StandIn).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;

namespace LiveCapture.StandInServer;

public static class StandInApp
{
    /// <summary>The largest upload taken: Holter recordings run to tens of megabytes.</summary>
    private const long UploadLimit = 128L * 1024 * 1024;

    public static void Main(string[] args) => Create(args).Run();

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var app = builder.Build();
        var store = new Store(app.Configuration.GetSection("StandIn"));

        app.Use(async (context, next) =>
        {
            var path = context.Request.Path.Value;
            if (path == "/authenticate" || path == "/version/app" || path == "/updates_info.xml" || path.StartsWith("/downloads/") || store.UserOf(context.Request.Headers.Authorization) != null)
                await next();
            else
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        });

        app.MapPost("/authenticate", async (HttpRequest request) =>
        {
            var body = await Body(request);
            var token = store.Login((string)body["username"], (string)body["password"]);
            return token == null ? Results.Unauthorized() : Json(new JsonObject { ["token"] = token });
        });
        app.MapGet("/user", (HttpRequest request) =>
            Json(new JsonObject { ["principal"] = Store.Public(store.UserOf(request.Headers.Authorization)) }));
        app.MapGet("/version/app", (HttpRequest request, int build, string platform) => Json(new JsonObject
        {
            ["status"] = build < store.LatestBuild ? "AVAILABLE" : "NONE",
            ["url"] = store.LatestBuild > 0 ? $"{request.Scheme}://{request.Host}/downloads/{platform}/{store.LatestBuild}/{Path.GetFileName(store.Installer)}" : null
        }));
        app.MapGet("/downloads/{platform}/{build}/{name}", () =>
        {
            var installer = Path.Combine(builder.Environment.ContentRootPath, store.Installer ?? "");
            return File.Exists(installer) ? Results.File(installer, "application/octet-stream") : Results.NotFound();
        });

        app.MapGet("/patients/inter-groups", (string taxCode, string firstName, string lastName, int? page) =>
            Json(store.Page(store.Patients(taxCode, firstName, lastName), page ?? 0)));
        app.MapPost("/patients", async (HttpRequest request) => Json(store.AddPatient(await Body(request))));
        app.MapPut("/users/{id}/password", async (HttpRequest request, string id) =>
            store.ChangePassword(request.Headers.Authorization, id, (string)(await Body(request))["password"]) switch
            {
                null => Results.NotFound(),
                false => Results.Unauthorized(),
                true => Results.Ok()
            });
        app.MapPut("/patients", async (HttpRequest request) =>
        {
            var saved = store.UpdatePatient(await Body(request));
            return saved == null ? Results.NotFound() : Json(saved);
        });
        app.MapGet("/systemUsers/available-username", (string firstName, string lastName, int? year) =>
            Json(JsonValue.Create(store.AvailableUsername(firstName, lastName, year))));
        app.MapGet("/states", () => Json(store.States.DeepClone()));
        app.MapGet("/cities/by-name-starts-with", (string name) =>
            Json(new JsonArray(store.Cities.Where(c => ((string)c["name"]).StartsWith(name ?? "", StringComparison.OrdinalIgnoreCase)).Select(c => c.DeepClone()).ToArray())));

        app.MapPost("/measurements/by-categories", async (HttpRequest request, DateTimeOffset from, DateTimeOffset to, int? page, string userGroupId) =>
        {
            var categories = (await Body(request)).AsArray().Select(c => (string)c["id"]).ToHashSet();
            return Json(store.Page(store.Measurements(categories, from, to, userGroupId), page ?? 0));
        });
        app.MapPost("/measurements", async (HttpRequest request) => Json(store.AddMeasurement(await Body(request))));
        app.MapPost("/holtermeasurements/upload", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var metadata = JsonNode.Parse(form["measurementMetadata"].ToString());
            return Json(store.AddMeasurement(metadata, store.HolterCategory, await Bytes(form.Files["file"])));
        }).DisableAntiforgery().WithMetadata(new RequestSizeLimitAttribute(UploadLimit));
        app.MapPost("/abpmholtermeasurements/upload", async (HttpRequest request) =>
            Json(store.AddMeasurement(await Body(request), store.AbpmCategory, null))).WithMetadata(new RequestSizeLimitAttribute(UploadLimit));
        app.MapGet("/holtermeasurements/download", (string measurementValueId) =>
            store.Files.TryGetValue(measurementValueId, out var data) ? Results.Bytes(data, "application/zip") : Results.NotFound());
        app.MapPost("/holtermedicalreports/upload", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var report = store.AddMedicalReport(JsonNode.Parse(form["medicalReport"].ToString()), await Bytes(form.Files["file"]));
            return report == null ? Results.NotFound() : Json(report);
        }).DisableAntiforgery().WithMetadata(new RequestSizeLimitAttribute(UploadLimit));
        app.MapGet("/holtermedicalreports/download", (string medicalReportId) =>
            store.Files.TryGetValue(medicalReportId, out var data) ? Results.Bytes(data, "application/pdf") : Results.NotFound());
        return app;
    }

    private static IResult Json(JsonNode node) => Results.Text(node?.ToJsonString() ?? "null", "application/json");

    private static async Task<JsonNode> Body(HttpRequest request) => await JsonNode.ParseAsync(request.Body);

    private static async Task<byte[]> Bytes(IFormFile file)
    {
        using var memory = new MemoryStream();
        await file.CopyToAsync(memory);
        return memory.ToArray();
    }
}
