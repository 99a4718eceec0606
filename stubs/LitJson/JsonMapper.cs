// Stand-in for LitJson (not served by the registry): hands on to System.Text.Json, public fields
// included, enums as numbers.
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), s_Options); }

        public static T ToObject<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
    }
}
