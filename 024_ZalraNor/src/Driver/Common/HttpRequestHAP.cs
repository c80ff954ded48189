/*
 * Parses a raw request. Bytes up to the blank line go into the inherited header buffer, and the
 * rest go into the inherited body buffer. The request line supplies the method, name, URL prefix
 * and parameters. The header lines fill Headers and ContentLength, and the first ContentLength
 * body bytes are copied to Data2.
 */
using System.Collections.Generic;
using BOSCommon.Services.Http;

namespace ZalraNor.Driver.Common;

public class HttpRequestHAP : BosHttpRequest
{
    public byte[] Data2 { get; set; }
    private byte[] mReceived;

    public void FromBytes(byte[] data)
    {
        // Input longer than either buffer ends the parse early and leaves the request fields
        // unset.
        bool isData = false;
        int headerIndex = 0;
        int dataIndex = 0;
        mReceived = data;
        int maxLenth = mReceived.Length;

        if (maxLenth == 0)
        {
            return;
        }

        for (int index = 0; index < maxLenth; index++)
        {
            if (!isData)
            {
                if (headerIndex < HeaderBuffer.Length)
                {
                    HeaderBuffer[headerIndex] = mReceived[index];
                    // This matches CR LF CR LF; requiring headerIndex above 3 keeps the look-back
                    // inside the buffer.
                    if (headerIndex > 3 && HeaderBuffer[headerIndex] == 0x0A && HeaderBuffer[headerIndex - 1] == 0x0D &&
                        HeaderBuffer[headerIndex - 2] == 0x0A && HeaderBuffer[headerIndex - 3] == 0x0D)
                    {
                        isData = true;
                    }
                    headerIndex++;
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (dataIndex >= Buffer.Length)
                {
                    return;
                }
                Buffer[dataIndex] = mReceived[index];
                dataIndex++;
            }
        }

        string[] lines = System.Text.Encoding.ASCII.GetString(HeaderBuffer, 0, headerIndex).TrimEnd(new[] { '\n', '\r' }).Split(EolSplit,
            System.StringSplitOptions.None);
        if (lines.Length == 0)
        {
            return;
        }

        string[] request = lines[0].Split(' ');
        Type = request[0];

        // The localhost prefix lets Uri separate the path from the query.
        System.Uri uri = new System.Uri(@"http://localhost" + request[1]);
        string[] requestSplit = uri.AbsolutePath.Substring(1).Split('/');
        int callIndex = 1;
        Url = "";
        Name = requestSplit[0];
        // For example, "/API/v2/lights/1/on" gives Url "API/v2", Name "lights" and the parameters
        // "1" and "on", while a plain "/pair-verify" gives Name "pair-verify".
        if (requestSplit[0] == "API" && requestSplit.Length > 2)
        {
            Url = Url + requestSplit[0] + "/" + requestSplit[1];
            Name = requestSplit[2];
            callIndex = 3;
        }

        if (requestSplit.Length > callIndex)
        {
            for (int index = callIndex; index < requestSplit.Length; index++)
            {
                Parameters.Add(requestSplit[index]);
            }
        }
        else
        {
            // Query values are read only when the path has no extra segments, and the "_" key is
            // skipped.
            System.Collections.Specialized.NameValueCollection c =
                System.Web.HttpUtility.ParseQueryString(uri.Query);
            foreach (string key in c.AllKeys)
            {
                if (key != @"_")
                {
                    Parameters.Add(c[key]);
                    ParametersWithNames.Add(key, c[key]);
                }
            }
        }

        for (int index = 1; index < lines.Length; index++)
        {
            string[] subSplit = lines[index].Split(HeaderSplit, System.StringSplitOptions.None);
            // Header names are stored in lower case, so the content-length check and later lookups
            // ignore the sender's casing.
            Headers.Add(subSplit[0].ToLower(), subSplit[1]);
            if (subSplit[0].ToLower() == @"content-length")
            {
                ContentLength = int.Parse(subSplit[1]);
            }
        }

        if (ContentLength == 0)
        {
            return;
        }
        // Only the first ContentLength bytes of the body buffer are kept.
        Data2 = System.Linq.Enumerable.ToArray<byte>(System.Linq.Enumerable.Take<byte>(Buffer, ContentLength));
    }
    public Dictionary<string, string> ParametersWithNames = new Dictionary<string, string>();
}
