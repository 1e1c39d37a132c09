// Stands in for JsonFx.Json (the JSON library the game's scripts use): hands on to System.Text.Json,
// public fields included.
using System.Text.Json;

namespace JsonFx.Json {

	public static class JsonWriter {
		public static string Serialize( object value ){
			return JsonSerializer.Serialize( value, JsonReader.options );
		}
	}

	public static class JsonReader {
		internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T Deserialize< T >( string json ){
			return JsonSerializer.Deserialize< T >( json, options );
		}
	}
}
