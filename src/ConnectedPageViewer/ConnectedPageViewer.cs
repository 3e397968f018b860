using System;
using System.Data;
using System.Web.UI;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Web.UI.WebControls;
using Microsoft.SharePoint;
using System.Security.Permissions;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Text;
using System.IO;

using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebPartPages;
using Microsoft.SharePoint.WebPartPages.Communication;

namespace ConnectedPageViewer
{
    [Obsolete]
    [ToolboxData("<{0}:ConnectedPageViewer runat=server></{0}:ConnectedPageViewer>"),
    XmlRoot(Namespace = "ConnectedPageViewer"), DefaultProperty("URL")]
    public class ConnectedPageViewer : WebPart, IRowConsumer
    {
        private const string defaultURL = "";
        private string _pageURL = defaultURL;
        private bool _showPageURL;
        private bool _usesLinksList;

        /// <summary>
        /// Only slot 0 is ever used, and it stays null until RowReady delivers a row. Rendering
        /// before that throws inside WriteContent, which blanks the URL, so no iframe is shown.
        /// </summary>
        private DataRow[] rowFieldValues = new DataRow[1];
        private string[] rowFieldDisplayNames;
        private string selectionStatus = String.Empty;

        protected bool isConnected = false;

        [WebPartStorage(Storage.Shared),
        DefaultValue(defaultURL),
        FriendlyName("URL"),
        Category("Page URL"),
        Browsable(true),
        Description("URL of page to view.  Use {#} to substitute passed values ({1},{2} etc.")]
        public string pageURL
        {
            get { return _pageURL; }
            set { _pageURL = value; }
        }

        [WebPartStorage(Storage.Shared),
        DefaultValue(false),
        FriendlyName("Connect to Links List?"),
        Category("Page URL"),
        Browsable(true),
        Description("If the connection is to a web part for a WSS/MOSS Links list, this will extract the URL up to the embedded comma and discard the description part.")]
        public bool usesLinksList
        {
            get { return _usesLinksList; }
            set { _usesLinksList = value; }
        }

        [WebPartStorage(Storage.Shared),
        DefaultValue(false),
        FriendlyName("Show Page URL"),
        Category("Page URL"),
        Browsable(true),
        Description("Specifies if the URL of the content in the web part is displayed")]
        public bool showPageURL
        {
            get { return _showPageURL; }
            set { _showPageURL = value; }
        }

        [Obsolete]
        public override void EnsureInterfaces()
        {
            // If registration is denied, the exception is swallowed. The part then stays
            // unconnected and renders nothing.
            try
            {
                //'RowConsumer' is just an arbitrary, unique name for this connection - not used anywhere else
                //'IRowConsumer' is the name of the connection interface
                //'-1' is the maximum number of web part connections or '-1' for no limit
                //'ConnectionRunAt.Client' is the location on the client on which to run the connection
                //'this' attaches the connection consumer implementation as an interface on the
                //      consumer web part
                //'RowConsumer_WPQ_' is the unique identifier for this connection - if multiple consumers
                //      attach provider interfaces they would distinguish them with this identifier
                //'Consumes a row from' is the user-visible name for this connection
                //'Consumes a row of data' gives additional information.
                RegisterInterface("RowConsumer_WPQ_", "IRowConsumer", -1, ConnectionRunAt.Client,
                    this, "RowConsumer_WPQ_", "Consumes a row from", "Consumes a row of data");
            }
            catch (System.Security.SecurityException)
            {
            }
        }
        [Obsolete]
        public override ConnectionRunAt CanRunAt()
        {
            // This must agree with the ConnectionRunAt value used in RegisterInterface.
            return ConnectionRunAt.Client;
        }

        [Obsolete]
        public override void PartCommunicationConnect(String interfaceName, WebPart connectedPart,
            String connectedInterfaceName, ConnectionRunAt runAt)
        {
            EnsureChildControls();
            // This id must match the one passed to RegisterInterface, or isConnected never becomes
            // true.
            if (interfaceName == "RowConsumer_WPQ_")
                isConnected = true;
        }

        //*******************
        // Begin Connections
        //*******************
        public void RowProviderInit(Object sender,
            RowProviderInitEventArgs rowProviderInitArgs)
        {
            rowFieldDisplayNames = rowProviderInitArgs.FieldDisplayList;
        }

        public void RowReady(Object sender, RowReadyEventArgs rowReadyArgs)
        {
            // Only the first row is kept. When Rows is null or its first entry is null, the
            // previously received row stays in use, but the selection status is still updated.
            if (rowReadyArgs.Rows != null && rowReadyArgs.Rows[0] != null)
            {
                rowFieldValues[0] = rowReadyArgs.Rows[0];
            }
            selectionStatus = rowReadyArgs.SelectionStatus;
        }

        protected override void RenderWebPart(HtmlTextWriter output)
        {
            StringBuilder contentBuilder = new StringBuilder(10240);
            StringWriter writer = new StringWriter(contentBuilder);
            HtmlTextWriter htmlWriter = new HtmlTextWriter(writer);


            try
            {
                // Nothing renders until a URL is configured and the connection is made. Content is
                // buffered and written only after WriteContent finishes, so a failure emits just
                // the error text and no partial markup.
                if (pageURL.Length > 0 && isConnected)
                {
                    WriteContent(htmlWriter);
                    output.Write(contentBuilder);
                }
            }
            catch (Exception ex)
            {
                output.Write("<br />" + "Error: " + ex.Message + "<br />");
            }
        }
        //*******************
        // End Connections
        //*******************


        protected void WriteContent(HtmlTextWriter output)
        {

            // Qualifier keeps the iframe id distinct when several of these parts share a page.
            string iframeID = "outputIFrame_" + Qualifier;
            string tmpURL = pageURL;

            //replace field tokens with actual value.
            if (isConnected)
            {
                //try to substitute the current value into the the field name
                try
                {
                    // If RowProviderInit has not run, rowFieldDisplayNames is null. The exception
                    // is caught below, the URL becomes empty and nothing is rendered. Any failure
                    // while substituting has the same effect.
                    for (int i = 0; i < rowFieldDisplayNames.Length; i++)
                    {
                        string fieldValue = rowFieldValues[0][i].ToString();
                        // Links list values hold the target, a comma, then the description. For
                        // example, "target, Docs" becomes "target". Only the text before the first
                        // comma is kept.
                        if (_usesLinksList && fieldValue.Contains(","))
                            //for Links List, only take the part before the comma
                            fieldValue = fieldValue.Substring(0, fieldValue.IndexOf(","));
                        // Each field fills both its display-name token and its positional token,
                        // trimmed. For example, with field 0 named "Id" and holding " 7 ",
                        // "page.aspx?a={Id}&b={0}" becomes "page.aspx?a=7&b=7".
                        tmpURL = tmpURL.Replace("{" + rowFieldDisplayNames[i] + "}", fieldValue.Trim());
                        tmpURL = tmpURL.Replace("{" + i + "}", fieldValue.Trim());
                    }
                }
                catch (Exception) { tmpURL = ""; }
            }
            // fill IFRAME

            if (tmpURL.Length > 0)
            {
                // Page name for testing
                if (showPageURL)
                {
                    output.RenderBeginTag(HtmlTextWriterTag.Br);
                    output.RenderEndTag();
                    output.Write("URL: " + SPEncode.HtmlEncode(tmpURL));
                    output.RenderBeginTag(HtmlTextWriterTag.Br);
                    output.RenderEndTag();
                }
                output.AddStyleAttribute("display", "inline");
                output.AddAttribute(HtmlTextWriterAttribute.Id, iframeID);
                output.AddAttribute(HtmlTextWriterAttribute.Name, iframeID);
                output.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
                output.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
                output.AddAttribute("frameBorder", "0");
                output.AddAttribute(HtmlTextWriterAttribute.Src, tmpURL);
                output.RenderBeginTag(HtmlTextWriterTag.Iframe);
                output.RenderEndTag();
            }
        }
    }
}
