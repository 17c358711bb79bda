/*
 * Converts simple HTML into a one-paragraph FlowDocument. The text is split at each br tag, with a
 * LineBreak between pieces. Each piece has its remaining tags removed and its entities decoded.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Documents;

namespace ZalveLor.Helpers
{
    public static class FlowDocumentHelper
    {
        /// <summary>
        /// 把简单的 HTML 文本转为 FlowDocument：&lt;br&gt; 换行，实体解码，其余标签去掉。
        /// </summary>
        public static FlowDocument ConvertHtmlToFlowDocument(string html)
        {
            var paragraph = new Paragraph();
            // Any case and spacing of the br tag matches, and null input gives one empty Run. For
            // example, "a<br/>b &amp; <b>c</b>" becomes "a", a break, then "b & c".
            string[] lines = Regex.Split(html ?? string.Empty, @"<br\s*/?>", RegexOptions.IgnoreCase);
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    paragraph.Inlines.Add(new LineBreak());
                }
                // Entities are decoded after tags are removed, so an encoded tag such as &lt;b&gt;
                // stays as visible text.
                paragraph.Inlines.Add(new Run(WebUtility.HtmlDecode(Regex.Replace(lines[i], "<[^>]*>", string.Empty))));
            }
            return new FlowDocument(paragraph);
        }
    }
}
