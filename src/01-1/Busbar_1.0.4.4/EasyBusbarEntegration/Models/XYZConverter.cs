/*
 * Json.NET converter that writes a Revit XYZ as an object with X, Y and Z number properties and
 * rebuilds the XYZ from that object when reading. CanConvert limits it to the XYZ type. WriteJson
 * writes the raw double values, and ReadJson walks the properties until the matching end-object
 * token.
 */
using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration
{
    public class XYZConverter : JsonConverter // Json dönüşümünde XYZ özelliklerini dönüştürmek için kullanıldı
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            XYZ xyz = (XYZ)value;
            writer.WriteStartObject();
            writer.WritePropertyName("X");
            writer.WriteValue(xyz.X); // Json için yazılırken değerlerin yuvarlanmamasını düzeltmek için, yani tolerans hesaplamasını kodda unitFactor ile birlikte yapıyoruz ama kod karışmasın diye writeJson'ı kullanma şeklimiz de değişti burada.
            writer.WritePropertyName("Y");
            writer.WriteValue(xyz.Y);
            writer.WritePropertyName("Z");
            writer.WriteValue(xyz.Z);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Components default to 0, so a missing property comes back as 0. If the reader is not
            // on a start-object token, the loop is skipped and (0, 0, 0) is returned without
            // reading anything.
            double x = 0, y = 0, z = 0;
            if (reader.TokenType == JsonToken.StartObject)
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        string propertyName = (string)reader.Value;
                        // Moves onto the value token. Property names other than X, Y and Z are
                        // read past and ignored.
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
                        // Stopping on EndObject leaves the reader on the object's closing token,
                        // where Json.NET expects a converter to finish.
                        break;
                    }
                }
            }
            return new XYZ(x,y,z);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(XYZ);
        }
    }
}
