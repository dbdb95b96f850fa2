// Stand-in for the LiveCapture REST back end: the in-memory data behind the routes in Program.cs.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace LiveCapture.StandInServer;

public class Store
{
    private readonly object sync = new();
    private readonly List<JsonNode> users;
    private readonly List<JsonNode> measurements = new();
    private readonly ConcurrentDictionary<string, JsonNode> sessions = new();
    private readonly int pageSize;

    public Store(IConfiguration section)
    {
        users = Load(section.GetSection("Users")).AsArray().Select(u => u.DeepClone()).ToList();
        States = Load(section.GetSection("States")).AsArray();
        Cities = Load(section.GetSection("Cities")).AsArray().ToList();
        LatestBuild = section.GetValue<int>("LatestBuild");
        HolterCategory = Load(section.GetSection("HolterCategory"));
        AbpmCategory = Load(section.GetSection("AbpmCategory"));
        Installer = section["Installer"];
        pageSize = section.GetValue("PageSize", 20);
    }

    public JsonArray States { get; }
    public List<JsonNode> Cities { get; }
    public int LatestBuild { get; }
    public JsonNode HolterCategory { get; }
    public JsonNode AbpmCategory { get; }
    /// <summary>The installer file that the update link serves.</summary>
    public string Installer { get; }
    public ConcurrentDictionary<string, byte[]> Files { get; } = new();

    public string Login(string username, string password)
    {
        var user = users.FirstOrDefault(u => (string)u["username"] == username && (string)u["password"] == password);
        if (user == null) return null;
        var token = Guid.NewGuid().ToString("N");
        sessions[token] = user;
        return token;
    }

    /// <summary>Null when no user has the id; false when the signed-in user is another one.</summary>
    public bool? ChangePassword(string authorization, string id, string password)
    {
        lock (sync)
        {
            var user = users.FirstOrDefault(u => (string)u["id"] == id);
            if (user == null) return null;
            if (UserOf(authorization) != user) return false;
            user["password"] = password;
            return true;
        }
    }

    public JsonNode UserOf(string authorization)
    {
        const string prefix = "Bearer ";
        if (authorization == null || !authorization.StartsWith(prefix)) return null;
        return sessions.TryGetValue(authorization.Substring(prefix.Length), out var user) ? user : null;
    }

    public static JsonNode Public(JsonNode user)
    {
        var copy = user.DeepClone().AsObject();
        copy.Remove("password");
        return copy;
    }

    public JsonObject Page(IEnumerable<JsonNode> items, int page)
    {
        var all = items.ToList();
        var content = all.Skip(page * pageSize).Take(pageSize).Select(i => i.DeepClone()).ToArray();
        var totalPages = (all.Count + pageSize - 1) / pageSize;
        return new JsonObject
        {
            ["content"] = new JsonArray(content),
            ["last"] = page >= totalPages - 1,
            ["totalPages"] = totalPages,
            ["totalElements"] = all.Count,
            ["size"] = pageSize,
            ["number"] = page,
            ["numberOfElements"] = content.Length,
            ["first"] = page == 0
        };
    }

    public IEnumerable<JsonNode> Patients(string taxCode, string firstName, string lastName)
    {
        lock (sync)
            return users.Where(u => (string)u["type"] == "PATIENT"
                && Matches(u["taxCode"], taxCode) && Matches(u["firstName"], firstName) && Matches(u["lastName"], lastName))
                .Select(Public).ToList();
    }

    public JsonNode AddPatient(JsonNode patient)
    {
        var saved = patient.DeepClone();
        saved["id"] = Guid.NewGuid().ToString();
        saved["type"] = "PATIENT";
        lock (sync) users.Add(saved);
        return Public(saved);
    }

    public JsonNode UpdatePatient(JsonNode patient)
    {
        lock (sync)
        {
            var index = users.FindIndex(u => (string)u["id"] == (string)patient["id"]);
            if (index < 0) return null;
            var saved = patient.DeepClone();
            saved["type"] = users[index]["type"]?.DeepClone();
            saved["password"] = users[index]["password"]?.DeepClone();
            users[index] = saved;
            return Public(saved);
        }
    }

    public string AvailableUsername(string firstName, string lastName, int? year)
    {
        var stem = $"{firstName}.{lastName}{year}".ToLowerInvariant().Replace(" ", "");
        lock (sync)
        {
            var name = stem;
            for (var i = 1; users.Any(u => (string)u["username"] == name); i++) name = stem + i;
            return name;
        }
    }

    public IEnumerable<JsonNode> Measurements(ISet<string> categories, DateTimeOffset from, DateTimeOffset to, string userGroupId)
    {
        lock (sync)
            return measurements.Where(m => categories.Contains((string)m["measurementCategory"]?["id"])
                    && (userGroupId == null || (string)m["userGroup"]?["id"] == userGroupId)
                    && DateTimeOffset.Parse((string)m["date"]) >= from && DateTimeOffset.Parse((string)m["date"]) <= to)
                .OrderByDescending(m => DateTimeOffset.Parse((string)m["date"])).ToList();
    }

    public JsonNode AddMeasurement(JsonNode measurement)
    {
        measurement["id"] = Guid.NewGuid().ToString();
        lock (sync) measurements.Add(measurement);
        return measurement.DeepClone();
    }

    /// <summary>Stores an uploaded recording in the group its metadata names, keeping the metadata.</summary>
    public JsonNode AddMeasurement(JsonNode metadata, JsonNode category, byte[] file)
    {
        var valueId = Guid.NewGuid().ToString();
        var kept = metadata.DeepClone().AsObject();
        kept.Remove("measurement");
        lock (sync)
        {
            var patient = users.FirstOrDefault(u => (string)u["id"] == (string)metadata["patientId"]);
            var measurement = new JsonObject
            {
                ["id"] = Guid.NewGuid().ToString(),
                ["date"] = metadata["recordingDateTime"]?.DeepClone(),
                ["measurementCategory"] = category.DeepClone(),
                ["patient"] = patient == null ? null : Public(patient),
                ["userGroup"] = metadata["measurement"]?["userGroup"]?.DeepClone() ?? patient?["userGroups"]?.AsArray().FirstOrDefault()?.DeepClone(),
                ["metadata"] = kept,
                ["notes"] = metadata["notes"]?.DeepClone(),
                ["measurementValues"] = new JsonArray(new JsonObject { ["id"] = valueId }),
                ["medicalReports"] = new JsonArray()
            };
            if (file != null) Files[valueId] = file;
            measurements.Add(measurement);
            return measurement.DeepClone();
        }
    }

    public JsonNode AddMedicalReport(JsonNode report, byte[] file)
    {
        lock (sync)
        {
            var measurement = measurements.FirstOrDefault(m => (string)m["id"] == (string)report["measurement"]?["id"]);
            if (measurement == null) return null;
            var saved = report.DeepClone();
            saved["id"] = Guid.NewGuid().ToString();
            saved.AsObject().Remove("measurement");
            Files[(string)saved["id"]] = file;
            measurement["medicalReports"].AsArray().Add(saved.DeepClone());
            return saved;
        }
    }

    private static bool Matches(JsonNode value, string filter) =>
        string.IsNullOrEmpty(filter) || ((string)value ?? "").StartsWith(filter, StringComparison.OrdinalIgnoreCase);

    private static JsonNode Load(IConfigurationSection section)
    {
        if (!section.GetChildren().Any()) return section.Value == null ? new JsonArray() : JsonValue.Create(section.Value);
        var children = section.GetChildren().ToList();
        if (children.All(c => int.TryParse(c.Key, out _)))
            return new JsonArray(children.OrderBy(c => int.Parse(c.Key)).Select(Load).ToArray());
        var node = new JsonObject();
        foreach (var child in children) node[child.Key] = Load(child);
        return node;
    }
}
