using System;
using System.Globalization;

namespace JalneRen
{
	// Saves DateTime fields as round-trip text ("o" format: every tick and the kind are kept).
	public class DateTimeConverter : JsonFx.Json.JsonConverter
	{
		public override bool CanConvert(Type t)
		{
			return t == typeof(DateTime);
		}

		public override object WriteJson(Type type, object value)
		{
			return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
		}

		public override object ReadJson(Type type, object value)
		{
			return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
	}
}
