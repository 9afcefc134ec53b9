// Stand-in for the JSONObject package: built from a Dictionary<string, string>; ToString gives
// its JSON.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
    readonly Dictionary<string, string> fields;

    public JSONObject(Dictionary<string, string> dic) { fields = dic; }

    public override string ToString() { return JsonSerializer.Serialize(fields); }
}
