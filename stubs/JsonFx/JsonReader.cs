// Stand-in for the JsonFx JSON library's JsonReader (JsonFx.Json): a plain replacement that hands the
// JSON work to Newtonsoft.Json (public fields and properties, the settings' type converters); not the
// real library.
namespace JsonFx.Json {
	public class JsonReader {
		private string _input;
		private JsonReaderSettings _settings;
		
		public JsonReader(string input, JsonReaderSettings settings) {
			_input = input;
			_settings = settings;
		}
		
		public T Deserialize<T>() {
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(_input, NewtonsoftConverter.CreateSettings(_settings.converters));
		}
		
		public static T Deserialize<T>(string input) {
			return new JsonReader(input, new JsonReaderSettings()).Deserialize<T>();
		}
	}
}
