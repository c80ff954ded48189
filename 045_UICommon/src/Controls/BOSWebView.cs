using System;
using System.Net;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using BOSCommon.Interfaces;

namespace UICommon.Controls
{
    /// <summary>
    /// Stand-in for the WebView2 browser control (not available under Mono): a plain panel that
    /// shows the address it was sent to as a link that opens in the system browser. An http(s)
    /// address is fetched with the cookies added to the view, and the page's text is shown; the
    /// caller it was made for (IWebViewCaller) is told when the page has loaded. It has no script
    /// engine: CallFunction runs nothing on the page and returns null.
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

        private readonly IWebViewCaller mCaller;
        private readonly CookieContainer mCookies = new CookieContainer();

        public BOSWebView(Control owner) : this()
        {
            mCaller = owner as IWebViewCaller;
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
            if (Source.Scheme == Uri.UriSchemeHttp || Source.Scheme == Uri.UriSchemeHttps)
            {
                // As a web view navigates, the page is fetched once the caller's code of this pass
                // has run (which may still add cookies).
                Uri page = Source;
                SynchronizationContext context = SynchronizationContext.Current;
                if (context != null)
                {
                    context.Post(_ => _ = FetchAsync(page), null);
                }
                else
                {
                    _ = FetchAsync(page);
                }
            }
        }

        private async Task FetchAsync(Uri page)
        {
            string refused;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(page);
                request.CookieContainer = mCookies;
                string html;
                using (WebResponse response = await request.GetResponseAsync())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    html = await reader.ReadToEndAsync();
                }

                if (page == Source && !IsDisposed)
                {
                    await NavigateToStringAsync(html);
                    if (mCaller != null)
                    {
                        await mCaller.OnLoadedAsync(page.ToString());
                    }
                }

                return;
            }
            catch (WebException ex)
            {
                refused = ex.Response is HttpWebResponse answer ? (int)answer.StatusCode + " " + answer.StatusDescription : ex.Message;
            }

            if (page == Source && !IsDisposed)
            {
                mLink.Text = page + ": " + refused;
            }
        }

        /// <summary>No script engine: nothing runs on the page; the answer is null.</summary>
        public Task<string> CallFunction(string name, object[] args = null)
        {
            return Task.FromResult<string>(null);
        }

        /// <summary>Shows the page's text (its body without the markup).</summary>
        public Task NavigateToStringAsync(string html)
        {
            string body = System.Text.RegularExpressions.Regex.Replace(html ?? "", "<head>.*?</head>|<[^>]*>", " ", System.Text.RegularExpressions.RegexOptions.Singleline);
            // Plain text, no link. Mono's LinkLabel loses its list of links when they are cleared while it shows no text,
            // and its next mouse move fails (ending the program): they are cleared while it shows one.
            mLink.Text = " ";
            mLink.LinkArea = new LinkArea(0, 0);
            mLink.Text = System.Text.RegularExpressions.Regex.Replace(WebUtility.HtmlDecode(body), @"\s+", " ").Trim();
            return Task.CompletedTask;
        }

        /// <summary>Keeps the cookie for the view's later requests to the address's server.</summary>
        public Task AddCookieAsync(string url, Cookie cookie)
        {
            mCookies.Add(new Uri(url), new Cookie(cookie.Name, cookie.Value, "/"));
            return Task.CompletedTask;
        }
    }
}
