// Stands in for the JSONObject asset (a third-party JSON library); parsing and printing go to System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
    public enum Type { OBJECT }

    readonly JsonObject obj;

    public JSONObject(Type t) { obj = new JsonObject(); }

    public JSONObject(string str, bool strict)
    {
        try { obj = JsonNode.Parse(str) as JsonObject; } catch (JsonException) { }
        obj ??= new JsonObject();
    }

    public void AddField(string name, string val) => obj[name] = val;

    public string print(bool pretty) =>
        obj.ToJsonString(new JsonSerializerOptions { WriteIndented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

    public Dictionary<string, string> ToDictionary()
    {
        var d = new Dictionary<string, string>();
        foreach (var kv in obj)
            if (kv.Value is JsonValue v)
                d[kv.Key] = v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        return d;
    }
}
