// Stands in for the SimpleJSON library (not available from a package registry): JSON.Parse and the
// JSONNode members that LoaderSlicica reads, written from those callers on System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Parses a JSON text; malformed text throws JsonException.</summary>
        public static JSONNode Parse(string text)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(text, options))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }

    /// <summary>
    /// One JSON value. A missing key or index gives an empty node (Value "", Count 0), and
    /// lookups on an empty node are empty too, so nothing here throws.
    /// </summary>
    public class JSONNode
    {
        readonly JsonElement element;   // default (Undefined) for an empty node

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>The n-th item of an array, or the value of the n-th member of an object.</summary>
        public JSONNode this[int index]
        {
            get
            {
                if (index >= 0 && index < Count)
                {
                    if (element.ValueKind == JsonValueKind.Array)
                    {
                        return new JSONNode(element[index]);
                    }
                    return new JSONNode(element.EnumerateObject().ElementAt(index).Value);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement value;
                if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value))
                {
                    return new JSONNode(value);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        /// <summary>Text of a string or number, "true"/"false" for a bool, else "".</summary>
        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return "";
                }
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
    }
}
