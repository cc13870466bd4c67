// Stands in for the servers' databases: the seed file's tables, kept in memory while the server runs, and the outbox of sent mail, SMS and prints.
using System.Text.Json;
using System.Text.Json.Nodes;

static class Db
{
    public static readonly object Lock = new();
    public static JsonObject D = new();
    public static string Outbox = "outbox";
    static int files;

    /// <summary>Loads a seed file; "Extends" names a seed (beside it) whose tables it overrides.</summary>
    public static JsonObject Load(string file)
    {
        var o = JsonNode.Parse(File.ReadAllText(file))!.AsObject();
        if (o["Extends"] is JsonNode ext)
        {
            var b = Load(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file))!, S(ext)));
            foreach (var kv in o) b[kv.Key] = kv.Value?.DeepClone();
            o = b;
        }
        return o;
    }

    public static JsonArray T(string name) => (D[name] ??= new JsonArray()).AsArray();
    public static IEnumerable<JsonObject> Rows(string name) => T(name).OfType<JsonObject>();

    public static int Next(string counter)
    {
        var c = (D["Counters"] ??= new JsonObject()).AsObject();
        int n = (int)Dec(c[counter]) + 1;
        c[counter] = n;
        return n;
    }

    public static string S(JsonNode? n) => n == null ? "" : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();

    public static decimal Dec(JsonNode? n) => decimal.TryParse(S(n), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;

    public static bool Eq(JsonNode? n, string v) => string.Equals(S(n), v, StringComparison.OrdinalIgnoreCase);

    /// <summary>The dsParamsNew JSON as an object of tables (null when it is not an object).</summary>
    public static JsonObject? Ds(string json)
    {
        try { return JsonNode.Parse(json) as JsonObject; } catch (JsonException) { return null; }
    }

    public static JsonObject? Row(JsonObject? ds, string table) => (ds?[table] as JsonArray)?.OfType<JsonObject>().FirstOrDefault();
    public static IEnumerable<JsonObject> RowsOf(JsonObject? ds, string table) => (ds?[table] as JsonArray)?.OfType<JsonObject>() ?? [];
    public static string P(JsonObject? ds, string table, string col) => S(Row(ds, table)?[col]);

    public static JsonArray Arr(IEnumerable<JsonNode?> rows) => new(rows.Select(r => r?.DeepClone()).ToArray());
    public static string Obj(string name, IEnumerable<JsonNode?> rows) => new JsonObject { [name] = Arr(rows) }.ToJsonString();

    public static JsonObject Without(JsonObject row, params string[] cols)
    {
        var c = row.DeepClone().AsObject();
        foreach (var k in cols) c.Remove(k);
        return c;
    }

    /// <summary>Writes one message file into the outbox and returns its path.</summary>
    public static string Write(string kind, string ext, string text)
    {
        Directory.CreateDirectory(Outbox);
        var path = Path.Combine(Outbox, $"{DateTime.Now:yyyyMMdd-HHmmss}-{Interlocked.Increment(ref files):D4}-{kind}.{ext}");
        File.WriteAllText(path, text);
        Console.WriteLine($"outbox: {path}");
        return path;
    }
}
