/*
 * Builds a complete HTTP-style response as raw bytes around a payload. The content type, status
 * text and start line are chosen from the enums. The body then takes one of three layouts: header
 * only for 204, a Content-Length body for event messages, or a chunked body otherwise. The
 * finished frame is also written to the debug log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using ZalraNor.Driver.Enums;

namespace ZalraNor.Driver.Common;

public class HapHttpFrame
{
    public static byte[] CreateFrame(List<byte> data, HapContentType contentType, HttpStatusCode httpStatusCode, HttpProtocolVersion httpProtocolVersion, NodeBase nodeBase)
    {
        // The "r" format writes an RFC 1123 date, which expects a UTC time, so the time is
        // converted first.
        DateTime currentTime = DateTime.Now;
        currentTime = currentTime.ToUniversalTime();
        string dateString = currentTime.ToString("r");
        string dataLength = ToHexString(data.Count);
        // Any content type other than HapJson falls back to TLV8.
        string contentTypeText = "application/pairing+tlv8";
        if (contentType == HapContentType.HapJson)
        {
            contentTypeText = "application/hap+json";
        }

        // Status codes other than the three named ones are sent as 200 OK.
        string statusResponseText = "200 OK";
        if (httpStatusCode == HttpStatusCode.MultiStatus207)
        {
            statusResponseText = "207 Multi-Status";
        }
        else if (httpStatusCode == HttpStatusCode.Forbidden403)
        {
            statusResponseText = "403 Forbidden";
        }
        else if (httpStatusCode == HttpStatusCode.NoContent204)
        {
            statusResponseText = "204 No Content";
        }

        string protocolVersion = "HTTP/1.1";
        if (httpProtocolVersion == HttpProtocolVersion.Event10)
        {
            protocolVersion = "EVENT/1.0";
        }

        List<byte> data2;
        if (httpStatusCode == HttpStatusCode.NoContent204)
        {
            // A 204 reply carries no body, so the payload is ignored and no length or content type
            // is sent.
            string Header = $"{protocolVersion} {statusResponseText}\r\n" +
                            $"Date: {dateString}\r\n" +
                            "Connection: keep-alive\r\n\r\n";
            data2 = Encoding.ASCII.GetBytes(Header).ToList();
        }
        else if (httpProtocolVersion == HttpProtocolVersion.Event10)
        {
            // Event messages send the body with a plain Content-Length and no Date or Connection
            // header.
            string header = $"{protocolVersion} {statusResponseText}\r\n" +
                            $"Content-Type: {contentTypeText}\r\n" +
                            $"Content-Length: {data.Count}\r\n"+
                            "\r\n";
            data2 = Encoding.ASCII.GetBytes(header).ToList();
            data2.AddRange(data);
        }
        else
        {
            // The body is sent as one chunk: the hex length line, the data and a CRLF, followed by
            // a zero-length chunk that ends the body.
            string header = $"{protocolVersion} {statusResponseText}\r\n" +
                            $"Content-Type: {contentTypeText}\r\n" +
                            $"Date: {dateString}\r\n" +
                            "Connection: keep-alive\r\nTransfer-Encoding: chunked\r\n\r\n" +
                            $"{dataLength}\r\n";
            data2 = Encoding.ASCII.GetBytes(header).ToList();
            data2.AddRange(data);
            data2.AddRange(Encoding.ASCII.GetBytes("\r\n"));
            data2.AddRange(Encoding.ASCII.GetBytes("0\r\n\r\n"));
        }

        byte[] responseFrame = data2.ToArray();
        nodeBase.WriteDebug(DebugLogSourceType.Service, Encoding.Default.GetString(responseFrame));
        return responseFrame;
    }

    /// <summary>
    /// Converts a integer to a hexadecimal string.
    /// </summary>
    /// <param name="length">The integer to convert.</param>
    /// <returns>The hexadecimal string.</returns>
    private static string ToHexString(int length)
    {
        string dataLengthHex = null;
        // On a little-endian host, reversing puts the most significant byte first. Each byte
        // becomes two hex digits, and leading zeros are trimmed. For 300 (0x12C), the bytes 00 00
        // 01 2C give "00012C", which is trimmed to "12C".
        foreach (byte dataLengthPart in BitConverter.GetBytes((uint)length).Reverse())
        {
            if (dataLengthHex == null)
            {
                dataLengthHex = dataLengthPart.ToString("X2").TrimStart('0');
            }
            else
            {
                dataLengthHex += dataLengthPart.ToString("X2");
            }
        }
        // An empty result, as for length 0, is padded to "00", and 5 becomes "05".
        return dataLengthHex.TrimStart('0').PadLeft(2, '0');
    }
}
