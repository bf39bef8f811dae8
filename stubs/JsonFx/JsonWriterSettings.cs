// Stand-in for the JsonFx JSON library's JsonWriterSettings (JsonFx.Json): a plain replacement that
// hands the JSON work to Newtonsoft.Json; not the real library.
using System.Collections.Generic;

namespace JsonFx.Json {
	public class JsonWriterSettings {
		internal List<JsonConverter> converters = new List<JsonConverter>();
		
		public void AddTypeConverter(JsonConverter converter) {
			converters.Add(converter);
		}
	}
}
