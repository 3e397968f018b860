// Does the host's part for ConnectedPageViewer: sets its properties, connects it, plays the row provider
// and renders it to standard output.
// Usage: pageURL [--show-url] [--links-list] [Name=Value ...]
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Microsoft.SharePoint.WebPartPages.Communication;

namespace ConnectedPageViewer
{
    public static class Program
    {
        /// <summary>
        /// Every argument after the first is read in order, and each one that is not a flag must
        /// contain '=' and becomes one field.
        /// </summary>
        public static void Main(string[] args)
        {
            ConnectedPageViewer part = new ConnectedPageViewer();
            part.pageURL = args[0];
            DataTable table = new DataTable();
            List<string> names = new List<string>();
            List<object> values = new List<object>();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--show-url")
                    part.showPageURL = true;
                else if (args[i] == "--links-list")
                    part.usesLinksList = true;
                else
                {
                    // Splitting at the first '=' keeps any later '=' in the value, so "Title=a=b"
                    // gives the name Title and the value "a=b".
                    int equals = args[i].IndexOf('=');
                    names.Add(args[i].Substring(0, equals));
                    values.Add(args[i].Substring(equals + 1));
                    // Columns are unnamed because the names reach the part separately through
                    // FieldDisplayList, so column i and names[i] describe the same field.
                    table.Columns.Add();
                }
            }
            // One row holds every value in argument order, so "ID=42" "Title=x" gives the
            // two-column row [42, x].
            DataRow row = table.Rows.Add(values.ToArray());

            // The part gets the chance to register its interfaces first, because the loop below
            // only sees what is registered.
            part.EnsureInterfaces();
            foreach (KeyValuePair<string, object> registered in part.RegisteredInterfaces)
            {
                part.PartCommunicationConnect(registered.Key, null, null, part.CanRunAt());
                // Every registered interface is treated as a row consumer, and the cast throws for
                // any other kind.
                IRowConsumer consumer = (IRowConsumer)registered.Value;
                // Field names go out before the row, so the part knows them when RowReady arrives.
                consumer.RowProviderInit(null, new RowProviderInitEventArgs { FieldDisplayList = names.ToArray() });
                consumer.RowReady(null, new RowReadyEventArgs { Rows = new DataRow[] { row }, SelectionStatus = "Standard" });
            }

            // Writing to Console.Out lets the tests capture the output by redirecting it, and
            // Flush pushes out whatever the writer still holds.
            HtmlTextWriter output = new HtmlTextWriter(Console.Out);
            part.RenderControl(output);
            output.WriteLine();
            output.Flush();
        }
    }
}
