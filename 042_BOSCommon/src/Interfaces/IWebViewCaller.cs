using System.Threading.Tasks;

namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The control a web view (045's BOSWebView) is made for: it is told when a page has loaded
    /// and handed the calls the page sends.
    /// </summary>
    public interface IWebViewCaller
    {
        /// <summary>Set by the web view once a page could be loaded.</summary>
        bool Connected { get; set; }

        /// <summary>A page (its address) has loaded.</summary>
        Task OnLoadedAsync(string url);

        /// <summary>A call of the page; false when the caller does not know its function.</summary>
        bool OnMessageReceived(InvokeData invokeData);
    }
}
