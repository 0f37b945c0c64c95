// Stand-in for the Internet Explorer browser control (AxSHDocVw interop), which exists only on
// Windows. It renders nothing: Navigate keeps a back/forward history, raises StatusTextChange
// with the address, and shows the address and, for a local file, the file's text, so what the
// program wrote for the browser can be read on screen.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public class DWebBrowserEvents2_StatusTextChangeEvent
    {
        public string text;

        public DWebBrowserEvents2_StatusTextChangeEvent(string text)
        {
            this.text = text;
        }
    }

    public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);

    public class AxWebBrowser : UserControl, ISupportInitialize
    {
        public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;

        private TextBox page = new TextBox();
        private ArrayList history = new ArrayList();
        private int current = -1;

        public AxWebBrowser()
        {
            page.Multiline = true;
            page.ReadOnly = true;
            page.ScrollBars = ScrollBars.Both;
            page.Dock = DockStyle.Fill;
            Controls.Add(page);
        }

        public ContainerControl ContainingControl;
        public AxHost.State OcxState;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            // A new address drops the forward part of the history.
            history.RemoveRange(current + 1, history.Count - current - 1);
            history.Add(URL);
            current = history.Count - 1;
            ShowPage(URL);
        }

        public void GoBack()
        {
            if(current <= 0)
                throw new InvalidOperationException("No page to go back to.");
            current--;
            ShowPage((string)history[current]);
        }

        public void GoForward()
        {
            if(current >= history.Count - 1)
                throw new InvalidOperationException("No page to go forward to.");
            current++;
            ShowPage((string)history[current]);
        }

        private void ShowPage(string url)
        {
            string content = "";
            if(File.Exists(url))
                content = File.ReadAllText(url);
            // Mono's TextBox fails when its text is replaced under an active selection.
            page.SelectionLength = 0;
            page.Text = url + Environment.NewLine + Environment.NewLine + content;
            if(StatusTextChange != null)
                StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent(url));
        }
    }
}
