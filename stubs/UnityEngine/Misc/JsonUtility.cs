// Stand-in for the Unity engine's JsonUtility: hands on to System.Text.Json with public fields included.
using System;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		/// <summary>
		/// Public properties are serialized too here, unlike Unity, which takes fields only.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json)) return default(T);
			try { return JsonSerializer.Deserialize<T>(json, options); }
			catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
		}
	}
}
