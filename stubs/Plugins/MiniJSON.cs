// Stand-in for the MiniJSON plug-in (Hashtable flavour), written from the game's calls: jsonDecode only, over
// System.Text.Json. Objects -> Hashtable, arrays -> ArrayList, numbers -> double, strings, bools, null; bad JSON -> null.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement);
        }
        catch (JsonException) { return null; }
    }

    static object Value(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable h = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Value(p.Value);
                return h;
            case JsonValueKind.Array:
                ArrayList a = new ArrayList();
                foreach (JsonElement v in e.EnumerateArray()) a.Add(Value(v));
                return a;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }
}
