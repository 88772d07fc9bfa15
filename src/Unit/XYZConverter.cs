/*
 * Json.NET converter that writes an XYZ as an object with X, Y and Z number properties and reads
 * that shape back.
 */
using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Busbar_2025.Commands
{
    public class XYZConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var xyz = (XYZ)value;
            writer.WriteStartObject();
            writer.WritePropertyName("X");
            writer.WriteValue(xyz.X);
            writer.WritePropertyName("Y");
            writer.WriteValue(xyz.Y);
            writer.WritePropertyName("Z");
            writer.WriteValue(xyz.Z);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            double x = 0, y = 0, z = 0;

            if (reader.TokenType == JsonToken.StartObject)
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        var propertyName = (string)reader.Value;
                        reader.Read();
                        switch (propertyName)
                        {
                            case "X":
                                x = Convert.ToDouble(reader.Value ?? 0.0);
                                break;
                            case "Y":
                                y = Convert.ToDouble(reader.Value ?? 0.0);
                                break;
                            case "Z":
                                z = Convert.ToDouble(reader.Value ?? 0.0);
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

        /// <summary>
        /// Handles the exact XYZ type only.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(XYZ);
        }
    }
}
