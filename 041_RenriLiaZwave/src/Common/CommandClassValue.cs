/*
 * Base for command classes that report a value that can be refreshed. The minute tick polls when
 * polling is enabled and the minute matches the interval. A wake-up notification or the Get
 * function calls RequestValue instead, and its default only marks the class configured. AddCommand
 * attaches more value classes as child subnodes. These children take this class's instance and
 * version and are flagged Slave, so they skip the version query during configuration.
 */
using System;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Zwave.Driver;
using BOSCommon.Node.Attributes;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BOSCommon.Helpers;
using BOSCommon.Log.Data;
using RenriLia.Zwave.Helpers;

namespace RenriLia.Zwave.Common
{
    [Serializable]
	public abstract class CommandClassValue : CommandClass
	{
		private bool _Online;
		private bool _ShowPollingSettings;
		private bool _EnablePolling;
		private int _PollInterval;
		private bool _RequestStatusOnWakeup;

		protected CommandClassValue()
		{
		}

		protected CommandClassValue(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		/// <summary>
		/// A new object shows its polling settings, starts with polling off and a five-minute
		/// interval, and does not request status on wake-up.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			
			ShowPollingSettings = true;
			
			EnablePolling = false;
			PollInterval = 5;
			RequestStatusOnWakeup = false;
		}

		[NodeSetting(Hidden = true)]
		public bool Online
		{
			get { return _Online; }
			set
			{
				_Online = value;
				// PollingSettingsVisible is computed from Online, so a change to it is announced
				// as well.
				OnPropertyChanged("PollingSettingsVisible");
				OnPropertyChanged("Online");
			}
		}

		[NodeSetting(Hidden = true)]
		public bool ShowPollingSettings
		{
			get { return _ShowPollingSettings; }
			set
			{
				_ShowPollingSettings = value;
				OnPropertyChanged("PollingSettingsVisible"); 
				OnPropertyChanged("ShowPollingSettings");
			}
		}

		[NodeSetting(Hidden = true)]
		public bool PollingSettingsVisible
		{
			get { return Online && ShowPollingSettings; }
		}


		[NodeSetting(DisplayName = "Enable Polling", Category = "Status", Description = "Enable value polling.", FilterPropertyName = "PollingSettingsVisible", FilterPropertyValue = true)]
		public bool EnablePolling
		{
			get { return _EnablePolling; }
			set
			{
				_EnablePolling = value;
				OnPropertyChanged("EnablePolling");
			}
		}

		[NodeSetting(DisplayName = "Poll Interval", Category = "Status", Description = "Poll interval in minutes.", FilterPropertyName = "PollingSettingsVisible", FilterPropertyValue = true)]
		public int PollInterval
		{
			get { return _PollInterval; }
			set
			{
				_PollInterval = value;
				OnPropertyChanged("PollInterval");
			}
		}

		[NodeSetting(DisplayName = "Request Status On Wakeup", Category = "Status", FilterPropertyName = "Online", FilterPropertyValue = false, Description = "Request data on wakeup.")]
		public bool RequestStatusOnWakeup
		{
			get { return _RequestStatusOnWakeup; }
			set
			{
				_RequestStatusOnWakeup = value;
				OnPropertyChanged("RequestStatusOnWakeup");
			}
		}

		[NodeFunction(DisplayName = "Get", Description = "")]
		public virtual void Get()
		{
			RequestValue();
		}

		protected override void OnInit()
		{
			base.OnInit();
			// The owning node is found through the host hierarchy, and its online flag is copied
			// once, here.
			Node = (Node)Host.GetParentObject(typeof(Node));
			Online = Node.Online;
		}

		public override void MinuteTick(DateTime time)
		{
			base.MinuteTick(time);

			int m = time.Minute;
			// PollInterval > 0 guards the modulo. With 5, polling runs at minutes 0, 5, 10 and so
			// on. With 7, the last poll of the hour is at 56, and the next comes only 4 minutes
			// later at 0.
			if (Node.Zwave?.Connected == true && Node.Online && Node.IsConfigured && EnablePolling && PollInterval > 0 && m % PollInterval == 0 && Node.Reachable)
			{
				PollValue();
			}
		}

		public void WakeUpNotification()
		{
			if (RequestStatusOnWakeup)
				RequestValue();
		}
		
		public virtual void RequestValue()
		{
			SetConfigured();
		}

		public virtual void PollValue()
		{
		}

        #region value command classes

        public NodeHost AddCommand(CommandClassValue smv, Enum en)
        {
            string name = CommandClassHelper.SplitCamelCase(en.ToString());
            return AddCommand(smv, name);
        }

        public NodeHost AddCommand(CommandClassValue smv, string name)
        {
            // Slave makes the child's ConfigureAsync call ConfigureCommandClass directly instead
            // of querying the version command.
            smv.Slave = true;
            smv.Instance = Instance;
            smv.Version = Version;
            // Instance 0 adds nothing; any other instance is appended, so instance 2 turns "Meter"
            // into "Meter 2".
            if (smv.Instance > 0)
                name += " " + smv.Instance.ToString();

            string unique = ConfigurationValidators.GetUniqueName(Node.Host, name);

            NodeHost nodeHost = Node.Host.AddSubnode(unique, smv);
            Node.AddCommandClass((CommandClassValue)nodeHost?.NodeObject);
            return nodeHost;
        }

		public void RenameCommand(string name)
		{
			// Renames only while the host name still begins with this class's split type name, and
			// leaves any other name untouched.
			if (Host.Name.StartsWith(Name))
			{
				string n = CommandClassHelper.SplitCamelCase(name);
				if (Instance > 0)
					n += " " + Instance.ToString();

				Host.Rename(n);
			}
		}

        #endregion

    }
}
