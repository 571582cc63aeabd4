// Stand-in for the old single-file MiniJSON class (global class MiniJSON, static JsonDecode): parses with
// Newtonsoft.Json and hands back the old shapes - objects as Hashtable, arrays as ArrayList, every number as double,
// strings, bools and null. Text that is not valid JSON gives null, as the old class did.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
    public static object JsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
            {
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment) return null;   // trailing text: not one JSON value
                }
                return Convert(token);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Convert(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var table = new Hashtable();
                foreach (var property in ((JObject)token).Properties()) table[property.Name] = Convert(property.Value);
                return table;
            case JTokenType.Array:
                var list = new ArrayList();
                foreach (var item in (JArray)token) list.Add(Convert(item));
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return System.Convert.ToDouble(((JValue)token).Value, System.Globalization.CultureInfo.InvariantCulture);
            case JTokenType.Boolean:
                return (bool)((JValue)token).Value;
            case JTokenType.Null:
            case JTokenType.Undefined:
                return null;
            default:
                return token.ToString();
        }
    }
}
