// Stands in for fastJSON's JSON class (its other files stay in src/fastJSON); the work is handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fastJSON
{
	public static class JSON
	{
		// Public fields and properties by their C# names; enums as numbers; byte[] as base64; null members
		// are left out when written and ignored when read, so a reader keeps its field initializers.
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			DateParseHandling = DateParseHandling.None,
		};

		public static string ToJSON(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		// Objects come back as Dictionary<string, object>, arrays as List<object>, whole numbers as long,
		// other numbers as double.
		public static object Parse(string json)
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			return ToPlain(JToken.ReadFrom(reader));
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> map = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
						map[p.Name] = ToPlain(p.Value);
					return map;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in token)
						list.Add(ToPlain(item));
					return list;
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
