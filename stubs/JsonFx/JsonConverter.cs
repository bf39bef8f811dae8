// Stand-in for the JsonFx JSON library's JsonConverter (JsonFx.Json): a plain replacement that hands
// the JSON work to Newtonsoft.Json; not the real library.
using System;
using System.Collections.Generic;

namespace JsonFx.Json {
	public abstract class JsonConverter {
		public abstract bool CanConvert(Type t);
		public abstract Dictionary<string, object> WriteJson(Type type, object value);
		public abstract object ReadJson(Type type, Dictionary<string, object> value);
	}
	
	// a JsonFx converter as a Newtonsoft.Json converter: the value is written and read as the converter's dictionary
	internal class NewtonsoftConverter : Newtonsoft.Json.JsonConverter {
		private JsonConverter _converter;
		
		public NewtonsoftConverter(JsonConverter converter) {
			_converter = converter;
		}
		
		public override bool CanConvert(Type objectType) {
			return _converter.CanConvert(objectType);
		}
		
		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer) {
			serializer.Serialize(writer, _converter.WriteJson(value.GetType(), value));
		}
		
		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer) {
			return _converter.ReadJson(objectType, serializer.Deserialize<Dictionary<string, object>>(reader));
		}
		
		public static Newtonsoft.Json.JsonSerializerSettings CreateSettings(List<JsonConverter> converters) {
			Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
			settings.ObjectCreationHandling = Newtonsoft.Json.ObjectCreationHandling.Replace;
			foreach (JsonConverter converter in converters) {
				settings.Converters.Add(new NewtonsoftConverter(converter));
			}
			return settings;
		}
	}
}
