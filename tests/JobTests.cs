/*
 * Tests drive Program.Main through Run, which swaps Console.Out for a StringWriter and restores it
 * even when Main throws. They then check the rendered HTML for name and index tokens, the
 * links-list comma rule, the encoded URL line and empty output.
 */
using System;
using System.IO;
using System.Web.UI;
using Xunit;

namespace ConnectedPageViewer.Tests
{
    public class JobTests
    {
        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                Program.Main(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return captured.ToString();
        }

        [Fact]
        public void RowFillsFieldNameAndIndexTokens()
        {
            // {ID} is filled by field name and {1} by position, meaning the second pair, Title;
            // the value " 42 " shows up as 42, so its spaces are dropped.
            string html = Run("http://localhost/items/{ID}?t={1}", "ID= 42 ", "Title=Hello world");
            Assert.Contains("src=\"http://localhost/items/42?t=Hello world\"", html);
            Assert.DoesNotContain("URL: ", html);
        }

        [Fact]
        public void LinksListKeepsThePartBeforeTheComma()
        {
            Assert.Contains("src=\"http://localhost/a\"",
                Run("{URL}", "--links-list", "URL=http://localhost/a, Page A"));
            // Without --links-list the whole value, comma and all, goes into the URL.
            Assert.Contains("src=\"http://localhost/a, Page A\"", Run("{URL}", "URL=http://localhost/a, Page A"));
        }

        [Fact]
        public void ShowPageURLWritesTheEncodedURL()
        {
            // The token {0} takes the first pair's value, and the &, < and > of the finished URL
            // come out HTML-encoded in the URL line.
            Assert.Contains("URL: http://localhost/?a=1&amp;b=&lt;x&gt;", Run("http://localhost/?a=1&b={0}", "--show-url", "B=<x>"));
        }

        [Fact]
        public void NothingRendersUnconnectedOrWithoutURL()
        {
            // A part built directly and never connected renders nothing, even with a URL set.
            ConnectedPageViewer part = new ConnectedPageViewer();
            part.pageURL = "http://localhost/";
            StringWriter unconnected = new StringWriter();
            part.RenderControl(new HtmlTextWriter(unconnected));
            Assert.Equal("", unconnected.ToString());

            // Trim removes the line break that Main always writes after rendering, leaving nothing
            // for an empty pageURL.
            Assert.Equal("", Run("", "ID=1").Trim());
        }
    }
}
