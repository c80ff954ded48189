/*
 * Adapts a BasicHttp device to the BOSHttpClient base by reading the base URI, timeout and
 * credentials from the device on each access, so edited settings apply without rebuilding the
 * driver. SendCommandAsync turns an HttpCommand into an HttpRequestMessage with a method, URI,
 * headers and, where it applies, an encoded body. It sends the request and reports the outcome to
 * both the connection state and the command. Any exception is written to the command's debug log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using RenriLia.Http.Commands;
using RenriLia.Http.Common;

namespace RenriLia.Http.Driver
{
public class HttpDriver : BOSHttpClient
{
	private BasicHttp mDevice;

	public HttpDriver(BasicHttp device)
		: base(device)
	{
		mDevice = device;
	}

	public override string BaseUri
	{
		get
		{
			return mDevice.URL;
		}
	}

	public override TimeSpan Timeout
	{
		get
		{
			// For example, a device Timeout of 5000 becomes 5 seconds.
			return TimeSpan.FromMilliseconds(mDevice.Timeout);
		}
	}

	public override NetworkCredential Credentials
	{
		get
		{
			// A new credential is built on every read from the device's current username, password
			// and domain.
			return new NetworkCredential(mDevice.Username, mDevice.Password, mDevice.Domain);
		}
	}

	public override async Task StartAsync()
	{
		await base.StartAsync();
		// The connection is marked as established as soon as the client starts, before any request
		// has been made.
		ConnectionEstablished();
	}

	public async Task SendCommandAsync(HttpCommand command, TextEncodingEnum encoding)
	{
		try
		{
			string requestUri = command.Command.ToString();
			HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(command.MethodTypeString()), requestUri);
			// HttpRequestHeaders.Add throws for content headers such as Content-Type and for
			// malformed names. The catch below then logs the error, and the command is not sent.
			foreach (KeyValuePair<string, string> header in StringToHeaders(command.Headers.ToString()))
			{
				request.Headers.Add(header.Key, header.Value);
			}
			switch (command.MethodType)
			{
			case HttpCommand.MethodTypeEnum.POST:
				request.Content = new ByteArrayContent(GetEncoding(encoding).GetBytes(command.PostData.ToString()));
				// TryAddWithoutValidation accepts content types that would fail strict parsing
				// instead of throwing.
				request.Content.Headers.TryAddWithoutValidation("Content-Type", command.PostContentType);
				break;
			case HttpCommand.MethodTypeEnum.PUT:
				request.Content = new ByteArrayContent(GetEncoding(encoding).GetBytes(command.PutData.ToString()));
				request.Content.Headers.TryAddWithoutValidation("Content-Type", command.PutContentType);
				break;
			case HttpCommand.MethodTypeEnum.PATCH:
				request.Content = new ByteArrayContent(GetEncoding(encoding).GetBytes(command.PatchData.ToString()));
				request.Content.Headers.TryAddWithoutValidation("Content-Type", command.PatchContentType);
				break;
			case HttpCommand.MethodTypeEnum.DELETE:
			{
				string deleteData = command.DeleteData?.ToString();
				// A DELETE request carries a body only if data is present, and it sets a
				// Content-Type only if one is configured.
				if (!string.IsNullOrEmpty(deleteData))
				{
					request.Content = new ByteArrayContent(GetEncoding(encoding).GetBytes(deleteData));
					if (!string.IsNullOrWhiteSpace(command.DeleteContentType))
					{
						request.Content.Headers.TryAddWithoutValidation("Content-Type", command.DeleteContentType);
					}
				}
				break;
			}
			}
			HttpResponseMessage response = await HttpClient.SendAsync(request);
			if (response.IsSuccessStatusCode)
			{
				ConnectionEstablished();
				string status = response.StatusCode.ToString();
				byte[] content = await response.Content.ReadAsByteArrayAsync();
				command.OnCommandSent(content, status);
			}
			else
			{
				ConnectionDropped();
				ErrorConnecting(command, base.GetStatusString(response.StatusCode, command.MethodType.ToString(), requestUri));
				// The command is still notified, with an empty body and the status name such as
				// "NotFound", so it can react to the failure.
				command.OnCommandSent(Array.Empty<byte>(), response.StatusCode.ToString());
			}
		}
		catch (Exception ex)
		{
			// When an exception occurs, the command gets no OnCommandSent call and only this debug
			// entry.
			ErrorConnecting(command, "[ErrorConnecting] " + ex.Message);
		}
	}

	private void ErrorConnecting(NodeBase command, string data)
	{
		ConnectionDropped();
		command.WriteDebug(DebugLogSourceType.Send, "Send", data);
	}

	private Encoding GetEncoding(TextEncodingEnum enu)
	{
		// Any value that is not listed falls back to UTF-8.
		return enu switch
		{
			TextEncodingEnum.UTF8 => Encoding.UTF8, 
			TextEncodingEnum.UTF7 => Encoding.UTF7, 
			TextEncodingEnum.UTF32 => Encoding.UTF32, 
			TextEncodingEnum.ASCII => Encoding.ASCII, 
			TextEncodingEnum.Unicode => Encoding.Unicode, 
			TextEncodingEnum.BigEndianUnicode => Encoding.BigEndianUnicode, 
			TextEncodingEnum.Iso88591 => Encoding.GetEncoding("ISO-8859-1"), 
			_ => Encoding.UTF8, 
		};
	}

	/// <summary>
	/// Splits the text into lines. CRLF is listed first so that it counts as one break. Lines
	/// without a colon are ignored. Each remaining line splits at its first colon only: for example
	/// "Host : a:80" gives the key "Host" and the value "a:80". A duplicate key makes
	/// Dictionary.Add throw.
	/// </summary>
	public static Dictionary<string, string> StringToHeaders(string headerString)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		foreach (string item in headerString.Split(new string[3] { "\r\n", "\r", "\n" }, StringSplitOptions.None).ToList())
		{
			if (item.Contains(':'))
			{
				string[] split = item.Split(':', 2);
				string key = split[0].TrimEnd();
				string value = split[1].TrimStart();
				headers.Add(key, value);
			}
		}
		return headers;
	}
}
}
