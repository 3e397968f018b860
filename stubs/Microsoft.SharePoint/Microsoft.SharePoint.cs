// A plain stand-in for the SharePoint host (the WSS web part connection model), not SharePoint itself:
// just the types and members that ConnectedPageViewer calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using Microsoft.SharePoint.WebPartPages.Communication;

namespace Microsoft.SharePoint.WebPartPages
{
    public enum Storage
    {
        Shared
    }

    public class WebPartStorageAttribute : Attribute
    {
        public WebPartStorageAttribute(Storage storage)
        {
        }
    }

    public class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string friendlyName)
        {
        }
    }

    public abstract class WebPart : Control
    {
        private static int partCount;
        private readonly string qualifier = "WPQ" + ++partCount;
        private readonly Dictionary<string, object> registeredInterfaces = new Dictionary<string, object>();

        //the part's unique id on its page
        public string Qualifier
        {
            get { return qualifier; }
        }

        //interface name and interface object of each RegisterInterface call, for the host to connect
        public IDictionary<string, object> RegisteredInterfaces
        {
            get { return registeredInterfaces; }
        }

        public virtual void EnsureInterfaces()
        {
        }

        public virtual ConnectionRunAt CanRunAt()
        {
            return ConnectionRunAt.Server;
        }

        public virtual void PartCommunicationConnect(string interfaceName, WebPart connectedPart,
            string connectedInterfaceName, ConnectionRunAt runAt)
        {
        }

        protected void RegisterInterface(string interfaceName, string interfaceType, int maxConnections,
            ConnectionRunAt runAtOptions, object interfaceObject, string interfaceClientReference,
            string menuLabel, string description)
        {
            // This stub keeps only the name and object and ignores the other arguments, such as
            // the connection limit, run-at options and menu label that SharePoint uses to offer
            // connections; a repeated name replaces the earlier object.
            registeredInterfaces[interfaceName] = interfaceObject;
        }

        protected virtual void RenderWebPart(HtmlTextWriter output)
        {
        }

        protected override void Render(HtmlTextWriter writer)
        {
            RenderWebPart(writer);
        }
    }
}

namespace Microsoft.SharePoint.WebPartPages.Communication
{
    public enum ConnectionRunAt
    {
        Server,
        Client
    }

    public interface IRowConsumer
    {
        void RowProviderInit(object sender, RowProviderInitEventArgs rowProviderInitArgs);
        void RowReady(object sender, RowReadyEventArgs rowReadyArgs);
    }

    public class RowProviderInitEventArgs : EventArgs
    {
        public string[] FieldDisplayList { get; set; }
    }

    public class RowReadyEventArgs : EventArgs
    {
        public DataRow[] Rows { get; set; }
        public string SelectionStatus { get; set; }
    }
}

namespace Microsoft.SharePoint.Utilities
{
    public static class SPEncode
    {
        public static string HtmlEncode(string s)
        {
            return HttpUtility.HtmlEncode(s);
        }
    }
}
