/*
 * Converts System.DateTime to and from a flat JSON object for JsonFx. Year, month, day, hour,
 * minute and second are stored under short keys. Milliseconds and DateTimeKind are not written, so
 * a round trip keeps only whole seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using JsonFx.Json;

public class DateTimeConverter : JsonConverter
{	
	

	public override bool CanConvert(System.Type t)
	{
		return t == typeof(System.DateTime);
	}
	
	public override Dictionary<String,object> WriteJson(Type type, object value)
	{
		 // Should not use default serialization, output custom Json data.
		DateTime dateTime = (DateTime)value;
		Dictionary<string, object> dateTimeParts = new Dictionary<string, object>();
		dateTimeParts.Add("y", dateTime.Year);
		dateTimeParts.Add("m", dateTime.Month);
		dateTimeParts.Add("d", dateTime.Day);
		dateTimeParts.Add("hh", dateTime.Hour);
		dateTimeParts.Add("mm", dateTime.Minute);
		dateTimeParts.Add("ss", dateTime.Second);
		return dateTimeParts;
	}
	
	public override object ReadJson(Type type, Dictionary<string,object> value)
	{
		
		// Should not use default serialization, deserialize custom Json data.
		int year = int.Parse(value["y"].ToString());
		int month = int.Parse(value["m"].ToString());
		int day = int.Parse(value["d"].ToString());
		int hour = int.Parse(value["hh"].ToString());
		int minute = int.Parse(value["mm"].ToString());
		int second = int.Parse(value["ss"].ToString());
		// Each part goes through ToString and then int.Parse, so numbers that JsonFx reads back as
		// any numeric type still parse. A missing key throws KeyNotFoundException, and an
		// out-of-range part throws from the DateTime constructor.
		return new DateTime(year, month, day, hour, minute, second);
	}

}
