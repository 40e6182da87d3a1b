/// <summary>
/// Pulls values out of single-line XML text by finding delimiters. GetAttribute returns x from
/// &lt;a id="x"&gt; when given "id". GetContent returns 1.0 from &lt;string&gt;1.0&lt;/string&gt;.
/// StringContains tests whether a substring is present.
/// </summary>
public static class XMLParser
{
    public static string GetAttribute(string content, string attr)
    {
        attr += "=\"";
        int start = content.IndexOf(attr) + attr.Length;
        return content.Substring(start, content.IndexOf("\"", start) - start);
    }

    public static string GetContent(string content)
    {
        int start = content.IndexOf(">") + 1;
        return content.Substring(start, content.IndexOf("</", start) - start);
    }

    public static bool StringContains(string content, string pattern)
    {
        return (content.IndexOf(pattern) > -1);
    }
}
