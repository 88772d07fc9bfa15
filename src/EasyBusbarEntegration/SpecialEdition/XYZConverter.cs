/*
 * Lets Newtonsoft.Json write Revit XYZ points as objects with X, Y and Z number properties and
 * read them back.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;

namespace Busbar_2025.EasyBusbarEntegration
{
    public class XYZConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            XYZ point = (XYZ)value;
            writer.WriteStartObject();
            writer.WritePropertyName("X");
            writer.WriteValue(point.X);
            writer.WritePropertyName("Y");
            writer.WriteValue(point.Y);
            writer.WritePropertyName("Z");
            writer.WriteValue(point.Z);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Missing coordinates default to 0, and input that does not start with an object gives
            // (0, 0, 0) without reading further.
            double x = 0, y = 0, z = 0;

            if (reader.TokenType == JsonToken.StartObject)
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        string propertyName = (string)reader.Value;
                        // Moves from the property name to its value. Names are matched
                        // case-sensitively, and names other than X, Y and Z are ignored.
                        reader.Read();
                        switch (propertyName)
                        {
                            case "X":
                                x = Convert.ToDouble(reader.Value ?? 0);
                                break;
                            case "Y":
                                y = Convert.ToDouble(reader.Value ?? 0);
                                break;
                            case "Z":
                                z = Convert.ToDouble(reader.Value ?? 0);
                                break;
                        }
                    }
                    else if (reader.TokenType == JsonToken.EndObject)
                    {
                        break;
                    }
                }
            }

            return new XYZ(x, y, z);
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact XYZ type is handled.
            return objectType == typeof(XYZ);
        }
    }
}
