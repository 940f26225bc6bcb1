/*
 * Configures Json.NET so that values inside dictionaries and arrays typed as object keep enum
 * types across a round trip. The resolver attaches a per-item converter to those collections. When
 * type names are being written, the converter's WriteJson wraps an enum value's type and ToString
 * text in an EnumWrapper. On read, ReadJson returns null tokens as null and unwraps any
 * deserialized EnumWrapper to its ObjectValue.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class UntypedToTypedValueContractResolver : DefaultContractResolver
{
	protected override JsonDictionaryContract CreateDictionaryContract (Type objectType)
	{
		JsonDictionaryContract contract = base.CreateDictionaryContract (objectType);
		// A converter already set on the contract is left in place; only untyped collections
		// without one get this converter.
		if (contract.DictionaryValueType == typeof(object) && contract.ItemConverter == null) {
			contract.ItemConverter = new UntypedToTypedValueConverter ();
		}
		return contract;
	}


	protected override JsonArrayContract CreateArrayContract (Type objectType)
	{
		JsonArrayContract contract = base.CreateArrayContract (objectType);
		if (contract.CollectionItemType == typeof(object) && contract.ItemConverter == null) {
			contract.ItemConverter = new UntypedToTypedValueConverter ();
		}
		return contract;
	}
}

internal class UntypedToTypedValueConverter : JsonConverter
{

	public override bool CanConvert (Type objectType)
	{
		// This converter handles every type it is given, so it only works when assigned per item,
		// as the resolver above does.
		throw new NotImplementedException (
			"This converter should only be applied directly via " +
			"ItemConverterType, not added to JsonSerializer.Converters");
	}

	public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
	{

		if (reader.TokenType == JsonToken.Null) {
			return null;
		}

		object ret = serializer.Deserialize (reader, objectType);
		if (ret is EnumWrapper) {
			return ((EnumWrapper)ret).ObjectValue;
		}
		return ret;

	}

	public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
	{
		Type valType = value.GetType ();
		// Without type names, the enum type could not be recorded anyway, so the value is written
		// as is.
		if (serializer.TypeNameHandling == TypeNameHandling.None || !(valType.IsEnum)) {
			serializer.Serialize (writer, value);
		} else {
			JsonContract contract = serializer.ContractResolver.ResolveContract (value.GetType ());
			if (contract is JsonPrimitiveContract) {
				var ew = new EnumWrapper ();
				ew.type = valType;
				ew.value = value.ToString ();
				// Declaring the type as object lets Json.NET's type-name handling treat the
				// wrapper as a derived type and write its type marker.
				serializer.Serialize (writer, ew, typeof(object));
			} else {
				serializer.Serialize (writer, value);
			}
		}
	}
}
