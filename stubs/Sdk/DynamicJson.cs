// Stands in for Codeplex.Data.DynamicJson (JSON as dynamic objects); the work is handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
	public static class DynamicJson
	{
		public static dynamic Parse(string json)
		{
			return JToken.Parse(json);
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
