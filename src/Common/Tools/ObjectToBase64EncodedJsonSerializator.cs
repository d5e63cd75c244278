using System;
using System.Text;
using Newtonsoft.Json;

namespace Common.Tools
{
    /// <summary>
    /// Turns an object into Base64 of its JSON, escaped so that it can be put in a query string
    /// as it is.
    /// </summary>
    public static class ObjectToBase64EncodedJsonSerializator
    {
        public static string Serialize(object value)
        {
            var json = JsonConvert.SerializeObject(value);
            return Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
        }
    }
}
