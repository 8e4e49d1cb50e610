using System.Net;
using System.Text.RegularExpressions;

namespace TALNETRO
{
    /// <summary>
    /// Splits an HTML page (the contest rules) into plain text: header is the page title, or else its first
    /// heading; body is the rest of the page (less a heading that repeats the header), with a line break for each br and block end, and tags and
    /// entities resolved.
    /// </summary>
    public class ConvertHTMLToString
    {
        private const RegexOptions OPTIONS = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        public string header;
        public string body;

        public ConvertHTMLToString(string html)
        {
            Match title = Regex.Match(html, @"<title[^>]*>(.*?)</title>", OPTIONS);
            Match heading = Regex.Match(html, @"<h[1-6][^>]*>(.*?)</h[1-6]>", OPTIONS);
            header = ToText(title.Success ? title.Groups[1].Value : heading.Groups[1].Value);

            string text = Regex.Replace(html, @"<(head|script|style)[^>]*>.*?</\1>", string.Empty, OPTIONS);
            if (heading.Success && ToText(heading.Groups[1].Value) == header)
            {
                text = text.Replace(heading.Value, string.Empty);
            }
            body = ToText(text);
        }

        private static string ToText(string html)
        {
            string text = Regex.Replace(html, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|li|tr|h[1-6])>", "\n", OPTIONS);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", string.Empty));
            text = Regex.Replace(text, @" *\n *", "\n");
            return Regex.Replace(text, @"\n{3,}", "\n\n").Trim();
        }
    }
}
