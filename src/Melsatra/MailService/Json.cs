using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melsatra.MailService.MiniJSON
{
	/// <summary>
	/// JSON text to and from plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;,
	/// string, long, double, bool and null.
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// Null when the text is null or not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			try
			{
				return ToPlain(JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }));
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
				case JTokenType.Array:
					return token.Select(ToPlain).ToList();
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
