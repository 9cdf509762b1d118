// Replacement for the MiniJSON helper: JSON text to Dictionary/List/string/long/double/bool/null over System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

public static class MiniJsonExtensions
{
    // Gives null when the text is not valid JSON or its top level is not an object.
    public static Dictionary<string, object> dictionaryFromJson(this string json)
    {
        if (json == null)
        {
            return null;
        }
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToPlain(document.RootElement) as Dictionary<string, object>;
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object ToPlain(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    dict[property.Name] = ToPlain(property.Value);
                }
                return dict;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToPlain(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long whole;
                // An integer too large for a long, or a number with an exponent but no decimal
                // point, comes back here as a double, where MiniJSON returns the long 0.
                if (element.TryGetInt64(out whole))
                {
                    return whole;
                }
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
