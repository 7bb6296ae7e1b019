// Stand-in for SimpleJSON (Bunny83's JSONNode), over System.Text.Json: Parse, the key indexer, HasKey, Value and the
// conversion to string. A string node gives its plain text (also through ToString, which is how the game puts it in
// its texts); a key that is not there gives a node whose text is empty; an object or array prints as JSON.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        // default(JsonElement) (ValueKind Undefined) stands for a key that is not there.
        readonly JsonElement m_Element;

        JSONNode(JsonElement element) { m_Element = element; }

        public static JSONNode Parse(string aJSON)
        {
            using var doc = JsonDocument.Parse(aJSON, Options);
            return new JSONNode(doc.RootElement.Clone());
        }

        /// <summary>The value under that key of an object; an empty node when there is none.</summary>
        public JSONNode this[string aKey]
        {
            get
            {
                if (m_Element.ValueKind == JsonValueKind.Object && aKey != null && m_Element.TryGetProperty(aKey, out var value))
                    return new JSONNode(value);
                return new JSONNode(default);
            }
        }

        public bool HasKey(string aKey)
            => m_Element.ValueKind == JsonValueKind.Object && aKey != null && m_Element.TryGetProperty(aKey, out _);

        /// <summary>The text of a string, number or boolean ("null" for null); empty for an object, an array or a missing key.</summary>
        public string Value => m_Element.ValueKind switch
        {
            JsonValueKind.String => m_Element.GetString(),
            JsonValueKind.Number => m_Element.GetRawText(),
            JsonValueKind.True => "true",
            JsonValueKind.False => "false",
            JsonValueKind.Null => "null",
            _ => "",
        };

        public static implicit operator string(JSONNode d) => d?.Value;

        public override string ToString() => m_Element.ValueKind switch
        {
            JsonValueKind.Object or JsonValueKind.Array => m_Element.GetRawText(),
            _ => Value,
        };
    }
}
