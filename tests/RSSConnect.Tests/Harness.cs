/*
 * Helpers shared by all tests. Start opens frmMain with the splash screen off, and Get and Call
 * reach private fields and methods by reflection. Click invokes event handlers by name, and Answer
 * and WaitFor pump messages so modal dialogs and background work can finish. LocalServer serves
 * in-memory files over HttpListener on a free loopback port and counts requests per path. Parallel
 * runs are turned off for the assembly because every test uses the same options singleton and
 * fixed file names in the working directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RSSConnect;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RSSConnect.Tests
{
    /// <summary>
    /// Starts the main window the way Main does and reaches its private members, and serves
    /// files over HTTP on 127.0.0.1 for the jobs that download.
    /// </summary>
    internal static class Harness
    {
        /// <summary>
        /// Holds two items; FeedViewingTests looks for text from both in the rendered page and
        /// replaces 'Weather' to build a non-UTF-8 variant.
        /// </summary>
        public const string SampleRss =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>Local News</title>" +
            "<link>http://127.0.0.1/</link><description>News served here</description>" +
            "<item><title>Parser released</title><link>http://127.0.0.1/a</link><pubDate>Sun, 13 Dec 2026 10:00:00 GMT</pubDate>" +
            "<description>A new XML parser was released today.</description></item>" +
            "<item><title>Weather report</title><link>http://127.0.0.1/b</link><pubDate>Sun, 13 Dec 2026 11:00:00 GMT</pubDate>" +
            "<description>Sunny weather with light winds.</description></item></channel></rss>";

        public static void WriteFeeds(string treenodes)
        {
            // The argument is a run of treenode elements, possibly empty, placed inside a feeds
            // root and written to the working directory.
            File.WriteAllText("Feeds.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><feeds>" + treenodes + "</feeds>");
        }

        /// <summary>
        /// Points the options at a copy of the empty database that the build made.
        /// </summary>
        public static string UseFreshOleDbDatabase()
        {
            // A new name on each call, so each test's exports start from the untouched build copy
            // and never see rows from an earlier test.
            string file = "test-" + Guid.NewGuid().ToString("N") + ".mdb";
            File.Copy("RSSConnect.MDB", file);
            AppOptions.Instance.SetOption("dbType", "OLEDB");
            AppOptions.Instance.SetOption("connectionString", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file);
            return file;
        }

        /// <summary>
        /// The splash screen is turned off before construction, and DoEvents handles the messages
        /// queued by showing the window before the caller inspects it.
        /// </summary>
        public static frmMain Start()
        {
            AppOptions.Instance.SetOption("showSplashScreen", "0");
            frmMain form = new frmMain();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static T Get<T>(object owner, string field)
        {
            // Only instance fields declared on the object's own runtime type are found; for an
            // unknown name GetField returns null and this line throws NullReferenceException.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static object Call(object owner, string method, params object[] args)
        {
            // Takes the first method of any visibility whose name and parameter count match;
            // overloads with the same count are not told apart by type.
            foreach(MethodInfo info in owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
            {
                if(info.Name == method && info.GetParameters().Length == args.Length)
                    return info.Invoke(owner, args);
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        public static void Click(object owner, string handler)
        {
            // Event handlers take (sender, EventArgs), so the owner is passed as sender.
            Call(owner, handler, owner, EventArgs.Empty);
        }

        public static TreeNode FindNode(TreeNodeCollection nodes, string text)
        {
            // Depth-first, each parent before its children; returns the first node whose text
            // matches exactly, or null when none does.
            foreach(TreeNode node in nodes)
            {
                if(node.Text == text)
                    return node;
                TreeNode found = FindNode(node.Nodes, text);
                if(found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Hands each dialog that opens (a Form other than the main window, message boxes
        /// included) to the handler, which answers it by closing it.
        /// </summary>
        public static System.Windows.Forms.Timer Answer(Action<Form> handler)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // A Windows Forms timer ticks on the UI thread, including inside a modal dialog's own
            // message loop, so the handler runs while ShowDialog blocks the test.
            timer.Interval = 200;
            timer.Tick += delegate
            {
                // OpenForms is copied because the handler may close the dialog and change the
                // collection during the loop.
                foreach(Form open in new ArrayList(Application.OpenForms))
                {
                    if(open.Modal)
                    {
                        // Only the first modal form is handled per tick, and any other waits for
                        // the next tick; callers dispose the timer after the call returns, which
                        // stops it.
                        handler(open);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// The text of a message box shown by MessageBox.Show.
        /// </summary>
        public static string MessageText(Form box)
        {
            // Reads a private field of the box's runtime type; if that type has no field of this
            // name, GetField returns null and this line throws.
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
        }

        /// <summary>
        /// Pumps window messages until the condition holds or the time runs out.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            // The condition is tested first, so one that already holds returns at once without
            // pumping.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while(!condition())
            {
                if(DateTime.Now > end)
                    return false;
                Application.DoEvents();
                // Each round pumps messages, then sleeps about 50 ms, so the loop does not spin.
                Thread.Sleep(50);
            }
            return true;
        }
    }

    /// <summary>
    /// Serves the given paths (text as UTF-8, or bytes) on a free loopback port and counts the
    /// requests for each.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Keys are paths without the leading slash; a string value is sent as UTF-8 and a byte[]
        /// as is. Tests may replace entries between requests.
        /// </summary>
        public readonly Hashtable Files = new Hashtable();
        /// <summary>
        /// Synchronized because the serving thread writes counts while the test thread reads them.
        /// </summary>
        public readonly Hashtable Hits = Hashtable.Synchronized(new Hashtable());
        public readonly string BaseUrl;
        private readonly HttpListener listener = new HttpListener();

        public LocalServer()
        {
            // Binding to port 0 lets the OS pick a free port, and the probe is stopped so
            // HttpListener can take that port.
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            // A background thread, so a server left open does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while(listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the thread.
                try { context = listener.GetContext(); }
                catch(Exception) { return; }
                // AbsolutePath leaves out the query, so 'updates?curVer=1' is counted and served
                // as 'updates'.
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                // Every request counts, including those answered with 404.
                Hits[path] = (Hits[path] == null ? 0 : (int)Hits[path]) + 1;
                object body = Files[path];
                context.Response.StatusCode = body == null ? 404 : 200;
                // A path with no entry gets status 404 and the body 'not found'.
                byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes((string)body ?? "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public int HitCount(string path)
        {
            // Zero for a path never requested.
            return Hits[path] == null ? 0 : (int)Hits[path];
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
