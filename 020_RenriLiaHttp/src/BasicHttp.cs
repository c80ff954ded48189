/*
 * Holds the connection settings of an HTTP device node (URL, timeout, credentials, encoding and
 * parser type) as change-notifying properties and hands them to an HttpDriver created in OnInit,
 * which reads them whenever it needs them. OnCreate sets the default timeout, and OnInit also
 * moves a legacy parser setting into ParserType2. When the node is enabled, OnStartAsync starts
 * the send timer of every HttpCommand below the host. SendCommandAsync passes a single command to
 * the driver for a manual send.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Helpers;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using RenriLia.Http.Commands;
using RenriLia.Http.Common;
using RenriLia.Http.Driver;
using BOSCommon.Node.Common;

namespace RenriLia.Http
{
[Serializable]
[NodeInfo(DisplayName = "Http", Icon = "Http.svg", Info = "Universal driver HTTP requests.", Parents = "DorroFen.Devices, DorroFen")]
public class BasicHttp : NodeBaseDevice
{
	private HttpDriver mDriver;

	private string mUrl;

	private int mTimeout;

	private string mUsername;

	private string mPassword;

	private string mDomain;

	private TextEncodingEnum mEncoding;

	private BOSCommon.Helpers.ParserTypeEnum mParserType2;

	private RenriLia.Http.Common.ParserTypeEnum mParserType;

	/// <inheritdoc />
	public override IDriver Driver
	{
		get
		{
			return mDriver;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:RenriLia.Http.BasicHttp" /> class.
	/// </summary>
	/// <inheritdoc />
	public BasicHttp()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:RenriLia.Http.BasicHttp" /> class.
	/// </summary>
	public BasicHttp(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext ctxt)
		: base(info, ctxt)
	{
	}

	protected override void OnCreate()
	{
		base.OnCreate();
		// The default of 5000 ms gives a 5 second request timeout once the driver converts it to a
		// TimeSpan.
		Timeout = 5000;
	}

	[NodeSetting(DisplayName = "Host URL", Description = "Host URL (e.g. http://192.168.1.100/).")]
	public string URL
	{
		get
		{
			return mUrl;
		}
		set
		{
			mUrl = value;
			OnPropertyChanged("URL");
		}
	}

	[NodeSetting(DisplayName = "Timeout", Description = "Request timeout (ms).")]
	public int Timeout
	{
		get
		{
			return mTimeout;
		}
		set
		{
			mTimeout = value;
			OnPropertyChanged("Timeout");
		}
	}

	[NodeSetting(DisplayName = "Username", Category = "Authentication", Description = "Username for request.")]
	public string Username
	{
		get
		{
			return mUsername;
		}
		set
		{
			mUsername = value;
			OnPropertyChanged("Username");
		}
	}

	[NodeSetting(DisplayName = "Password", Category = "Authentication", PasswordField = true, Description = "Password for request.")]
	public string Password
	{
		get
		{
			return mPassword;
		}
		set
		{
			mPassword = value;
			OnPropertyChanged("Password");
		}
	}

	[NodeSetting(DisplayName = "Domain", Category = "Authentication", Description = "Domain for request (can be empty).")]
	public string Domain
	{
		get
		{
			return mDomain;
		}
		set
		{
			mDomain = value;
			OnPropertyChanged("Domain");
		}
	}

	[NodeSetting(DisplayName = "Encoding", Category = "\t\t\tParsing", Description = "Response content encoding.")]
	public TextEncodingEnum Encoding
	{
		get
		{
			return mEncoding;
		}
		set
		{
			mEncoding = value;
			OnPropertyChanged("Encoding");
		}
	}

	[NodeSetting(DisplayName = "Parser Type", Category = "\t\t\tParsing", Description = "Type of data.")]
	public BOSCommon.Helpers.ParserTypeEnum ParserType2
	{
		get
		{
			return mParserType2;
		}
		set
		{
			mParserType2 = value;
			OnPropertyChanged("ParserType2");
		}
	}

	[NodeSetting(Hidden = true)]
	public RenriLia.Http.Common.ParserTypeEnum ParserType
	{
		get
		{
			return mParserType;
		}
		set
		{
			mParserType = value;
			OnPropertyChanged("ParserType");
		}
	}

	private bool mDisable;

	[NodeValue(DisplayName = "Disable", Description = "Disable connection to the device.", Template = "Disabled")]
	public bool Disable
	{
		get
		{
			return mDisable;
		}
		set
		{
			mDisable = value;
			OnPropertyChanged("Disable");
			// When setter actions are off, for example while values are being loaded, only the
			// flag is stored and no connection work happens.
			if (!PropertiesSetterActionEnabled)
			{
				return;
			}
			if (base.Enabled)
			{
				if (mDisable)
				{
					// This blocks the calling thread until the disconnect or connect finishes, so
					// the property setter returns only after the connection state has changed.
					mDriver.DisconnectAsync().GetAwaiter().GetResult();
				}
				else
				{
					ConnectAsync().GetAwaiter().GetResult();
				}
			}
		}
	}

	/// <inheritdoc />
	protected override void OnInit()
	{
		base.OnInit();
		mDriver = new HttpDriver(this);
		// This migration runs while ParserType is still not Converted. Marking it Converted
		// afterwards makes later inits skip it.
		if (ParserType != RenriLia.Http.Common.ParserTypeEnum.Converted)
		{
			// The old numbering is remapped as 0→1, 1→2 and 2→0, and any other value passes
			// through unchanged. For example, a stored legacy value of 1 becomes ParserType2 value
			// 2.
			int switchParser = (int)ParserType;
			switch (switchParser)
			{
			case 0:
				switchParser = 1;
				break;
			case 1:
				switchParser = 2;
				break;
			case 2:
				switchParser = 0;
				break;
			}
			ParserType2 = (BOSCommon.Helpers.ParserTypeEnum)switchParser;
			ParserType = RenriLia.Http.Common.ParserTypeEnum.Converted;
		}
	}

	/// <inheritdoc />
	protected override async Task OnStartAsync()
	{
		await base.OnStartAsync();
		if (!base.Enabled)
		{
			return;
		}
		// This collects the HttpCommand nodes at any depth under the host, including those inside
		// folders, so each one starts its own timed sending.
		HttpCommand[] httpCommands = base.Host?.GetDescendantsNodeObjectsOfType<HttpCommand>();
		foreach (HttpCommand command in httpCommands)
		{
			command.StartSendTimer();
		}
	}

	/// <summary>
	/// Triggers a manual send of a command.
	/// </summary>
	/// <param name="command">Command.</param>
	/// <param name="encoding">Command encoding.</param>
	public async Task SendCommandAsync(object command, TextEncodingEnum encoding)
	{
		// The command must be an HttpCommand, because the cast throws InvalidCastException for any
		// other object.
		await mDriver.SendCommandAsync((HttpCommand)command, encoding);
	}
}
}
