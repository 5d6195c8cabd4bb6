// Stand-in for the SimpleJSON parser (not the library): read-only JSON nodes over System.Text.Json, with a missing key reading as a node that equals null.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Null for null, empty or malformed text.
        public static JSONNode Parse(string text) {
            if (string.IsNullOrEmpty(text)) {
                return null;
            }
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            try {
                using (JsonDocument doc = JsonDocument.Parse(text, options)) {
                    return new JSONNode(doc.RootElement.Clone());
                }
            } catch (JsonException) {
                return null;
            }
        }
    }

    public class JSONNode
    {
        // A missing key or a JSON null has no element; such a node == null.
        readonly bool present;
        readonly JsonElement element;

        internal JSONNode(JsonElement element) {
            this.element = element;
            present = element.ValueKind != JsonValueKind.Null && element.ValueKind != JsonValueKind.Undefined;
        }

        JSONNode() { }

        // A missing key, or indexing a node that is not an object, gives a missing node.
        public JSONNode this[string key] {
            get {
                JsonElement child;
                if (present && element.ValueKind == JsonValueKind.Object && key != null && element.TryGetProperty(key, out child)) {
                    return new JSONNode(child);
                }
                return new JSONNode();
            }
        }

        // A number (truncated), or a string holding a number; otherwise 0.
        public int AsInt {
            get {
                double d;
                if (!present) {
                    return 0;
                }
                if (element.ValueKind == JsonValueKind.Number) {
                    return element.TryGetInt32(out int i) ? i : ToInt(element.GetDouble());
                }
                if (element.ValueKind == JsonValueKind.String
                    && double.TryParse(element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) {
                    return ToInt(d);
                }
                return 0;
            }
        }

        // A JSON bool, a number (not 0), or the string "true"/"false" (any case); otherwise false.
        public bool AsBool {
            get {
                if (!present) {
                    return false;
                }
                switch (element.ValueKind) {
                    case JsonValueKind.True:
                        return true;
                    case JsonValueKind.Number:
                        return element.GetDouble() != 0;
                    case JsonValueKind.String:
                        bool b;
                        return bool.TryParse(element.GetString().Trim(), out b) && b;
                    default:
                        return false;
                }
            }
        }

        // A string's value; the JSON text of anything else; null for a missing node or JSON null.
        public static implicit operator string(JSONNode node) {
            if ((object)node == null || !node.present) {
                return null;
            }
            return node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
        }

        static bool IsNull(JSONNode node) { return (object)node == null || !node.present; }

        public static bool operator ==(JSONNode a, JSONNode b) {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, JSONNode b) { return !(a == b); }

        public override bool Equals(object obj) { return obj == null ? !present : ReferenceEquals(this, obj); }

        public override int GetHashCode() { return base.GetHashCode(); }

        // The node's JSON text; empty for a missing node.
        public override string ToString() { return present ? element.GetRawText() : string.Empty; }

        static int ToInt(double d) {
            if (double.IsNaN(d)) {
                return 0;
            }
            return d >= int.MaxValue ? int.MaxValue : d <= int.MinValue ? int.MinValue : (int)d;
        }
    }
}
