using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace UICommon.Controls
{
    /// <summary>
    /// Stand-in for the WebView2 browser control (not available under Mono): a plain panel that
    /// shows the address it was sent to as a link that opens in the system browser.
    /// </summary>
    public class BOSWebView : UserControl
    {
        // Mono's LinkLabel paints no text aligned other than top left.
        private readonly LinkLabel mLink = new LinkLabel { Dock = DockStyle.Fill };

        public BOSWebView()
        {
            Controls.Add(mLink);
            mLink.LinkClicked += (s, e) =>
            {
                if (Source != null)
                {
                    System.Diagnostics.Process.Start(Source.ToString());
                }
            };
        }

        public BOSWebView(Control owner) : this()
        {
        }

        /// <summary>The address shown.</summary>
        public Uri Source { get; private set; }

        public void Navigate(string url)
        {
            Source = new Uri(url);
            mLink.Text = url;
        }

        /// <summary>Nothing to start: the stand-in is ready when made.</summary>
        public Task InitAsync()
        {
            return Task.CompletedTask;
        }

        public void LoadUrl(string url)
        {
            Navigate(url);
        }

        /// <summary>Shows the page's text (its body without the markup).</summary>
        public Task NavigateToStringAsync(string html)
        {
            string body = System.Text.RegularExpressions.Regex.Replace(html ?? "", "<head>.*?</head>|<[^>]*>", " ", System.Text.RegularExpressions.RegexOptions.Singleline);
            mLink.Text = System.Text.RegularExpressions.Regex.Replace(WebUtility.HtmlDecode(body), @"\s+", " ").Trim();
            // Plain text, no link.
            mLink.LinkArea = new LinkArea(0, 0);
            return Task.CompletedTask;
        }

        /// <summary>Cookies go with the system browser's own session; nothing to keep here.</summary>
        public Task AddCookieAsync(string url, Cookie cookie)
        {
            return Task.CompletedTask;
        }
    }
}
