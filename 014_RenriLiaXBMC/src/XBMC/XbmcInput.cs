/*
 * Sends remote-control navigation and text input to the media center's JSON-RPC Input namespace.
 * Each method makes one call through the shared driver and blocks its caller until the returned
 * task completes. Any exception from that task is rethrown as is, not wrapped in an
 * AggregateException.
 */
using RenriLia.XBMC.Driver;
using RenriLia.XBMC.JsonRpc;

namespace RenriLia.XBMC.XBMC
{
    public class XbmcInput : XbmcJsonRpcNamespace
    {
        internal XbmcInput(XbmcDriver client)
            : base(client)
        {
        }

        #region Public

        public void Back()
        {
            client.CallAsync("Input.Back", null, 5000).GetAwaiter().GetResult();
        }

        public void Down()
        {
            client.CallAsync("Input.Down", null, 5000).GetAwaiter().GetResult();
        }

        public void Home()
        {
            client.CallAsync("Input.Home", null, 5000).GetAwaiter().GetResult();
        }

        public void Left()
        {
            client.CallAsync("Input.Left", null, 5000).GetAwaiter().GetResult();
        }

        public void Right()
        {
            client.CallAsync("Input.Right", null, 5000).GetAwaiter().GetResult();
        }

        public void Select()
        {
            client.CallAsync("Input.Select", null, 5000).GetAwaiter().GetResult();
        }

        public void Up()
        {
            client.CallAsync("Input.Up", null, 5000).GetAwaiter().GetResult();
        }

        public void SendText(string text)
        {
            // Sends the whole string in one call with done set to true, as named parameters. The
            // other commands here send null parameters.
            var obj = new Newtonsoft.Json.Linq.JObject { { "text", text }, { "done", true } };
            client.CallAsync("Input.SendText", obj, 5000).GetAwaiter().GetResult();
        }

        public void ContextMenu()
        {
            client.CallAsync("Input.ContextMenu", null, 5000).GetAwaiter().GetResult();
        }

        public void ShowOSD()
        {
            client.CallAsync("Input.ShowOSD", null, 5000).GetAwaiter().GetResult();
        }

        #endregion Public
    }
}
