using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BusinessLayer
{
    // Client of a machine-translation server (LibreTranslate's POST /translate: q, source, target, format -> translatedText).
    // ServiceUrl is set at start from the "Translation:Url" setting.
    public class TranslationService
    {
        /// <summary>
        /// Must be set before the first translation, or TrimEnd throws on null.
        /// </summary>
        public static string ServiceUrl { get; set; }
        /// <summary>
        /// One static client is shared by every instance so connections are reused.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public Task<string> TranslateTextAsync(string text, string languageCode, string format)
            => TranslateAsync(text, languageCode, format);

        // CKEditor content is HTML: the server keeps its markup and translates the text.
        public Task<string> TranslateCKEditorContentAsync(string html, string languageCode, string format)
            => TranslateAsync(html, languageCode, format);

        private async Task<string> TranslateAsync(string text, string languageCode, string format)
        {
            // Null, empty or whitespace text is returned unchanged without a request.
            if (string.IsNullOrWhiteSpace(text))
                return text;
            // TrimEnd keeps a base ending in '/' from producing "//translate". "auto" lets the
            // server detect the source language.
            var response = await Client.PostAsJsonAsync(ServiceUrl.TrimEnd('/') + "/translate",
                new { q = text, source = "auto", target = languageCode, format });
            // A non-success status throws HttpRequestException.
            response.EnsureSuccessStatusCode();
            // If the response has no translatedText, the result is null.
            return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["translatedText"];
        }
    }
}
