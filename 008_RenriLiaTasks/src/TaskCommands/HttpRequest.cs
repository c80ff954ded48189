/*
 * Sends one HTTP request per execution: an empty POSTData gives a GET, and anything else gives a
 * POST with that text as the body. Both paths build the URL through
 * CredentialsIntoString.BuildString with Username and Password, and create a new handler and
 * client on each call. They optionally attach basic credentials and block on the async call until
 * it completes. Any exception, including a non-success status, is passed to Host.Exception inside
 * Get or Post, so a failed request does not change what Execute returns.
 */
using System;
using System.Net;
using System.Net.Http;
using BOSCommon;
using BOSCommon.Drivers.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using RenriLia.Tasks.Common;
using BOSCommon.ValueTypes;

namespace RenriLia.Tasks.TaskCommands;

/// <summary>
/// Task command for calling HTTP request
/// </summary>
[Serializable]
public class HttpRequest : TaskCommandBase
{
    #region AutoSerialized
    #endregion AutoSerialized
    private string username;
    private string password;
    private bool useBasicAuth;
    private int timeout;
    /// <summary>
    /// Backs the URL setting. Its description says the text may hold '%u' and '%p' placeholders,
    /// which BuildString fills with the credentials.
    /// </summary>
    private CMString httpString;
    /// <summary>
    /// Raw "Name: value" lines. Only Post reads them, so GET requests carry none of these headers.
    /// </summary>
    private string[] headers;
    private string contentType;
    private CMString postData;

    /// <summary>
    /// The timeout is in milliseconds and is passed to HttpClient.Timeout by Get and Post. An
    /// empty POSTData makes Execute send a GET.
    /// </summary>
    public HttpRequest()
    {
        Username = "";
        Password = "";
        Timeout = 15000;
        // Post parses this value both for the media type and for the charset used to encode the
        // body. It must stay a parsable media type string, or Post ends in its catch without
        // sending anything.
        ContentType = "application/json; charset=utf-8";
        Headers = Array.Empty<string>();
        POSTData = new CMString();
        URL = new CMString();
    }

    public HttpRequest(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
    {
        
    }
    
    /// <summary>
    /// Username for request 
    /// </summary>
    [SettingInfo(DisplayName = "Username", Description = "Username for request.")]
    public string Username { get => username; set { username = value; OnPropertyChanged("Username");}}

    /// <summary>
    /// Password for request 
    /// </summary>
    [SettingInfo(DisplayName="Password", PasswordField=true, Description="Password for request.")]
    public string Password { get => password; set { password = value; OnPropertyChanged("Password");}}
    
    /// <summary>
    /// Use Basic HTTP Authentication
    /// </summary>
    [SettingInfo(DisplayName="Use Basic Authentication", Description="Use Basic HTTP Authentication.")]
    public bool UseBasicAuth { get => useBasicAuth; set { useBasicAuth = value; OnPropertyChanged("UseBasicAuth");}}

    /// <summary>
    /// Request timeout
    /// </summary>
    [SettingInfo(DisplayName="Timeout", Description="Request timeout.")]
    public int Timeout { get => timeout; set { timeout = value; OnPropertyChanged("Timeout");}}

    /// <summary>
    /// Http request
    /// </summary>
    [SettingInfo(DisplayName="URL", Description="Http request string. Parameters '%u' and '%p' can be used to insert username and password into the url string.", OldSerName = "HttpString2")]
    public CMString URL { get => httpString; set { httpString = value; OnPropertyChanged("URL");}}
    
    /// <summary>
    /// Custom POST headers, one per line
    /// </summary>
    [SettingInfo(DisplayName="Headers", Description="Custom POST headers. One per line.")]
    public string[] Headers { get => headers; set { headers = value; OnPropertyChanged("Headers");}}
    
    /// <summary>
    /// Content type
    /// </summary>
    [SettingInfo(DisplayName="Content Type", Description="Content type. For JSON service use 'application/json; charset=utf-8'. For SOAP use 'application/soap+xml; charset=utf-8'. ")]
    public string ContentType { get => contentType; set { contentType = value; OnPropertyChanged("ContentType");}}
    
    /// <summary>
    /// Data to post with request
    /// </summary>
    [SettingInfo(DisplayName = "POST Data", Description = "Data to POST with request.", OldSerName = "Data2")]
    public CMString POSTData { get => postData; set { postData = value; OnPropertyChanged("POSTData");}}
    
    #region ExecuteCommand

    public override string ToString()
    {
        string r = "HttpRequest " + URL;

        // Uses the same empty check as Execute, so the text shows POST data exactly when a POST
        // would be sent.
        if(!string.IsNullOrEmpty(POSTData.ToString()))
        {
            r += " POST: " + POSTData;
        }

        return r;
    }

    public override string ConfigEditorType
    {
        get
        {
            return "Tasks.Config.TaskCommandEditors.TaskCommandForm";
        }
    }

    public override ExecuteResult Execute()
    {
        if(string.IsNullOrEmpty(POSTData.ToString()))
        {
             Get(); 
        }
        else
        { 
             Post();
        }

        return ExecuteResult.Continue;
    }

    public void Get()
    {
        try
        {
            var url = CredentialsIntoString.BuildString(URL.ToString(), Username, Password);

            // A fresh handler is made for each call, and HttpClient disposes it along with the
            // client at the end of the using scope.
            HttpClientHandler handler = new HttpClientHandler();
			
            if (UseBasicAuth)
            {
                // These credentials come from the same Username and Password that BuildString may
                // also place into the URL.
                handler.Credentials = new NetworkCredential(Username, Password);
                handler.PreAuthenticate = true;
            }
			
            using var client = new HttpClient(handler);
            client.Timeout = TimeSpan.FromMilliseconds(Timeout);
            // Blocks the calling thread until the response arrives or Timeout elapses. A timeout
            // surfaces as an exception and lands in the catch below.
            var response = client.GetAsync(url).GetAwaiter().GetResult();
            // Turns any non-2xx status into an exception, so such responses are logged through
            // Host.Exception just like network errors.
            response.EnsureSuccessStatusCode();
            response.Dispose();
        }
        catch(Exception ex)
        {
            Host.Exception("Error calling HttpRequest.", ex);
        }
    }

    public void Post()
    {
        try
        {
            var url = CredentialsIntoString.BuildString(URL.ToString(), Username, Password);
            var data = POSTData.ToString();

            HttpClientHandler handler = new HttpClientHandler();
			
            if (UseBasicAuth)
            {
                handler.Credentials = new NetworkCredential(Username, Password);
                handler.PreAuthenticate = true;
            }

            // The Timeout setting is applied to this client, as it is for GET requests.
            using var client = new HttpClient(handler);
            client.Timeout = TimeSpan.FromMilliseconds(Timeout);
            client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", ContentType);
            // For 'application/json; charset=utf-8', this yields the media type 'application/json'
            // and a UTF-8 encoding. StringContent uses them to encode the body and to set its own
            // Content-Type header.
            var mediaType = Microsoft.Net.Http.Headers.MediaTypeHeaderValue.Parse(ContentType);
            var httpContent = new StringContent(data, mediaType.Encoding, mediaType.MediaType.Value);
				
            foreach (var header in Headers)
            {
                // Splitting on the first colon only keeps a value that contains a colon, such as
                // "Date: 10:00", whole. Lines with no colon are ignored.
                var split = header.Split(new[] { ':' }, 2);
                if(split.Length == 2)
                {
                    // For 'X-Key: abc', the name is 'X-Key' and the value is ' abc'. Add throws on
                    // header names it rejects, and that skips the whole request through the catch.
                    client.DefaultRequestHeaders.Add(split[0], split[1]);
                }
            }

            // Blocks like Get does. The headers added above go out with this request because they
            // sit on the client's default headers.
            var response = client.PostAsync(url, httpContent).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            response.Dispose();
        }
        catch(Exception ex)
        {
            Host.Exception("Error calling HttpRequest.", ex);
        }
    }

    #endregion ExecuteCommand
}
