namespace BOSCommon.Interfaces
{
    /// <summary>A call a web page sends to its web view's caller (IWebViewCaller): the function's name and its data.</summary>
    public class InvokeData
    {
        public string Function { get; set; }

        public string Data { get; set; }
    }
}
