// Stand-in for the JsonFx JSON library's JsonWriter (JsonFx.Json): a plain replacement that hands the
// JSON work to Newtonsoft.Json (public fields and properties, the settings' type converters); not the
// real library.
using System.Text;

namespace JsonFx.Json {
	public class JsonWriter {
		private StringBuilder _output;
		private JsonWriterSettings _settings;
		
		public JsonWriter(StringBuilder output, JsonWriterSettings settings) {
			_output = output;
			_settings = settings;
		}
		
		public void Write(object value) {
			_output.Append(Newtonsoft.Json.JsonConvert.SerializeObject(value, NewtonsoftConverter.CreateSettings(_settings.converters)));
		}
	}
}
