/*
 * Lets Newtonsoft.Json read booleans leniently: it claims only System.Boolean targets, and
 * ReadJson turns the token's value into text, lowers and trims it, and returns true only for true,
 * yes, y or 1.
 */
using Newtonsoft.Json;
using System;


namespace TorteRex.CalneVo.Objects.Converters
{
    public class JsonCalneVoConverter : JsonConverter
    {
        public override bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// With CanWrite false, Newtonsoft writes booleans with its own default output instead of
        /// this converter.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            if (objectType == typeof(System.Boolean))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A JSON true token has the text True, which lowers to true; " Y " trims to y and also
        /// reads true; 0, no and 2 all read false.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            string value = reader.Value.ToString().ToLower().Trim();

            if (value == "true" ||
                value == "yes" ||
                value == "y" ||
                value == "1")
            {
                return true;
            }

            return false;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
