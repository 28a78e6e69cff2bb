/*
 * Converts between objects and JSON text with Json.NET, ignoring nulls in both directions. Neither
 * method throws: each logs the problem and returns a default instead, so callers get default(T) or
 * an empty string on bad input.
 */
using Newtonsoft.Json;
using System;
using ToolsBag.SysLog;

namespace ToolsBag.Serializa
{
    public static class SerializerHelper
    {
        public static T DeserializeObject<T>(string str)
        {
            try
            {
                // Input that is null, empty or exactly "001" is logged and yields default(T)
                // without calling Json.NET.
                if (string.IsNullOrEmpty(str) || str.Equals("001"))
                {
                    LogMessager.Write("Json DeserializeObject str is NULL !", LogMessager.LogMessageType.Error);
                    return default(T);
                }

                JsonSerializerSettings setting = new JsonSerializerSettings();
                // Null JSON values are skipped, so those members keep whatever value the
                // constructed object gave them.
                setting.NullValueHandling = NullValueHandling.Ignore;

                return JsonConvert.DeserializeObject<T>(str, setting);
            }
            catch (Exception ex)
            {
                LogMessager.Write("Json DeserializeObject Exception:" + ex.StackTrace, LogMessager.LogMessageType.Error);
                return default(T);
            }
        }

        public static string SerializerObject(object serializerObject)
        {
            string json = "";
            try
            {
                if (serializerObject == null)
                {
                    LogMessager.Write("Json SerializerObject is NULL", LogMessager.LogMessageType.Error);
                    return json;
                }

                JsonSerializerSettings setting = new JsonSerializerSettings();
                // Properties whose value is null are left out of the output.
                setting.NullValueHandling = NullValueHandling.Ignore;

                json = JsonConvert.SerializeObject(serializerObject, setting);
            }
            catch (Exception ex)
            {
                // The json variable is still empty here, so a failed serialization returns an
                // empty string, the same as null input.
                LogMessager.WriteInfo("Json serializer exception:"+ex.Message);
            }

            return json;
        }
    }
}
