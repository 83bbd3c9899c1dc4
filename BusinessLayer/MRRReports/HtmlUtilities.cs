using System;
using System.Linq;
using HtmlAgilityPack;

namespace BusinessLayer.MRRReports
{
    public static class HtmlUtilities
    {
        // The plain text of a node's inner text: tags dropped, entities decoded.
        public static string GetNodeInnerText(string text)
        {
            var doc = new HtmlDocument();
            // A null input parses as an empty document and gives an empty string.
            doc.LoadHtml(text ?? string.Empty);
            return HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);
        }
    }

    public static class CommonFunction
    {
        // The items of a <ul> as "a, b, c".
        public static string GetUnorderedListData(HtmlNode unorderedList)
        {
            // DeEntitize turns &nbsp; into char 160, so char 160 becomes a plain space before
            // Trim. Items left blank are dropped.
            return string.Join(", ", unorderedList.Elements("li")
                .Select(li => HtmlUtilities.GetNodeInnerText(li.InnerText).Replace((char)160, ' ').Trim())
                .Where(item => item.Length > 0));
        }
    }
}
