/*
 * Writes JSON, leaving out any reference back to an object already being written instead of
 * throwing a loop error.
 */
using Newtonsoft.Json;

namespace UtilityLayer.Extensions
{
    public static class SerializeObjectExtensions
    {
        public static string SerializeObjectWithLoopHandling(this object value)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
        }
    }
}
