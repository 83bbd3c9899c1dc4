using System.Collections.Generic;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;

namespace UtilityLayer.Extensions
{
    public static class PlaceholderExtensions
    {
        // Replaces each placeholder's Text in the content by its Value; placeholdersJson is the JSON of the Placeholders rows.
        public static string ReplacePlaceHoldersFields(this string content, string placeholdersJson)
        {
            // Null or empty content comes back as it is, and the JSON is then not read.
            if (string.IsNullOrEmpty(content))
                return content;
            foreach (var placeholder in JsonConvert.DeserializeObject<List<Placeholders>>(placeholdersJson) ?? new List<Placeholders>())
            {
                // string.Replace throws on an empty old value, so rows with no Text are skipped.
                if (!string.IsNullOrEmpty(placeholder.Text))
                    content = content.Replace(placeholder.Text, placeholder.Value ?? string.Empty);
            }
            return content;
        }
    }
}
