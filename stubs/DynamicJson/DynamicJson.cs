// Stand-in for Codeplex.Data.DynamicJson, a JSON library that the package registry does not serve.
// Only Parse, the member the card sync client calls; Newtonsoft.Json does the parsing. A JSON
// object gives its values as dynamic members by key (json.key, nested objects alike; a missing key
// gives null), an array is enumerable, a number comes back as double, true/false as bool, a string
// as string (dates are not converted) and null as null.
using System.Collections;
using System.Dynamic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    public class DynamicJson : DynamicObject, IEnumerable
    {
        private readonly JToken token;

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        public static dynamic Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return ToValue(JToken.ReadFrom(reader));
            }
        }

        private static object ToValue(JToken token)
        {
            if (token == null)
            {
                return null;
            }
            switch (token.Type)
            {
                case JTokenType.Object:
                case JTokenType.Array:
                    return new DynamicJson(token);
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                default:
                    return ((JValue)token).Value;
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = ToValue(((JObject)token)[binder.Name]);
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            return ((JArray)token).Select(ToValue).GetEnumerator();
        }
    }
}
