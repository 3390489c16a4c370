// Stands in for the app's backend web API: lenient reading of what the app sends (JSON bodies with
// any key case and any value type, raw query text).
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PelvoRioApi
{
    public static class Http
    {
        /// <summary>
        /// The body as a JSON object whose keys match case-insensitively; empty when it is not one.
        /// </summary>
        public static async Task<JsonObject> Body(HttpRequest request)
        {
            var text = await new StreamReader(request.Body).ReadToEndAsync();
            try
            {
                return JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject ?? new JsonObject();
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException)
            {
                return new JsonObject();
            }
        }

        public static string Str(JsonNode node, string key)
        {
            if (node is not JsonObject o || o[key] is not JsonValue v)
                return null;
            return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        }

        public static bool Bool(JsonNode node, string key)
        {
            var s = Str(node, key);
            return s != null && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "1");
        }

        public static int Int(JsonNode node, string key) => LeadingInt(Str(node, key));

        /// <summary>
        /// The integer at the start of the text (0 when none), so "12http://..." gives 12.
        /// </summary>
        public static int LeadingInt(string s)
        {
            var digits = new string((s ?? "").Trim().TakeWhile(char.IsDigit).ToArray());
            return int.TryParse(digits, out var n) ? n : 0;
        }

        /// <summary>
        /// A decimal number written with "." (a "," makes it no number).
        /// </summary>
        public static double? Number(string s)
        {
            if (double.TryParse((s ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                return d;
            return null;
        }

        /// <summary>
        /// A query value read from the raw query text, so a "+" the app appended unescaped stays a "+".
        /// </summary>
        public static string Query(HttpRequest request, string name)
        {
            foreach (var part in (request.QueryString.Value ?? "").TrimStart('?').Split('&'))
            {
                var eq = part.IndexOf('=');
                var key = eq < 0 ? part : part[..eq];
                if (Uri.UnescapeDataString(key).Equals(name, StringComparison.OrdinalIgnoreCase))
                    return Uri.UnescapeDataString(eq < 0 ? "" : part[(eq + 1)..]);
            }
            return null;
        }
    }
}
