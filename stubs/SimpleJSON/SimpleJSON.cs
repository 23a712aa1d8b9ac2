// Stands in for the SimpleJSON library; parsing is handed on to System.Text.Json.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// Nodes here are read-only, unlike SimpleJSON's, which also take values through their
    /// indexers; a missing key or index gives an empty node that cannot be assigned to.
    /// </summary>
    public class JSONNode
    {
        // A default element (Undefined) is the empty node.
        readonly JsonElement element;

        JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public static JSONNode Parse(string text)
        {
            try
            {
                return new JSONNode(JsonSerializer.Deserialize<JsonElement>(text));
            }
            catch (JsonException)
            {
                return new JSONNode(default);
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(default);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                if (index >= 0 && index < Count && element.ValueKind == JsonValueKind.Array)
                {
                    return new JSONNode(element[index]);
                }
                return new JSONNode(default);
            }
        }

        public int Count
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Array: return element.GetArrayLength();
                    case JsonValueKind.Object: return element.EnumerateObject().Count();
                    default: return 0;
                }
            }
        }

        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False: return element.GetRawText();
                    default: return "";
                }
            }
        }

        public int AsInt
        {
            get
            {
                double d;
                if (element.ValueKind == JsonValueKind.Number || element.ValueKind == JsonValueKind.String)
                {
                    if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    {
                        return (int)d;
                    }
                }
                return 0;
            }
        }
    }
}
