// Stand-in for the studio's JSON reader (RenriVan.MagmaJson), handing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace RenriVan
{
	public static class MagmaJson
	{
		// Objects as Dictionary<string, object>, arrays as List<object>, strings, whole numbers as long,
		// other numbers as double, true / false as bool, null as null; text that is not JSON as null.
		public static object Deserialize(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return read(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = read(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(read(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
