// Stand-in for LitJson: JsonMapper hands on to Newtonsoft.Json, mapping public fields and properties by name as LitJson does.
using Newtonsoft.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		public static T ToObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
	}
}
