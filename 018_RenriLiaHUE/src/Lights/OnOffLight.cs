/*
 * Base lamp node: holds power and reachability and finds its parent HUE node to send state changes
 * as JSON. Status reports arrive through the virtual UpdateStatus, UpdateReachable and
 * NotReachable, which the dimmable and colour lamps extend by calling the base first. Reported
 * values are written to fields and announced with ForcePropertyChange only when they differ.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.HUE.Lights
{
	[Serializable]
	[NodeInfo(DisplayName = "On/Off Light", Icon = "Bulb.svg", Parents = "RenriLia.HUE.Lamps, RenriLia.HUE")]
	public class OnOffLight : NodeBase, IConvertValueName
	{
		bool _power;
		int cHueLightNumber;
		bool cReachable;

		public OnOffLight()
		{
		}

		public OnOffLight(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		public HUE HUEDevice
		{
			// Resolved through the host on every access; no reference is kept.
			get { return (HUE)Host.GetParentObject(typeof(HUE)); }
		}

		[NodeSetting(DisplayName = "Hue Light Number", Description = "Number of the light.")]
		public int HueLightNumber
		{
			get { return cHueLightNumber; }
			set
			{
				cHueLightNumber = value;
				OnPropertyChanged("HueLightNumber");
			}
		}

		[NodeValue(DisplayName = "Reachable", Description = "Shows if lamp is available.", Template = "Label", ReadOnly = true)]
		public bool Reachable
		{
			get { return cReachable; }
			set
			{
				cReachable = value;
				OnPropertyChanged("Reachable");
			}
		}

		[NodeValue(DisplayName = "Power", Template = "Lamp", Description = "Power value.")]
		public bool Power
		{
			get { return _power; }
			set
			{
				// With setter actions on, nothing is stored here; _power follows the next
				// UpdateStatus.
				if (!PropertiesSetterActionEnabled)
				{
					_power = value;
					OnPropertyChanged("Power");
				}
				else
				{
					SetPower(value);
				}
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			_power = (bool)Host.GetSavedValue("Power", _power);
		}

		public override void OnConvert()
		{
			base.OnConvert();
			// A node whose parent is not a Lamps node is moved under the Lamps path of its HUE
			// ancestor.
			if (!(Host.Parent.NodeObject is Lamps))
			{
				NodeHost lamps = Host.GetParentNode(typeof(HUE));
				Host.Move(lamps.Path + "\\Lamps", -1);
			}
		}

		public virtual void SetPower(bool state)
		{
			string data = JsonConvert.SerializeObject(new { on = state });
			HUEDevice.SetLampState(this, data);
		}

		public virtual void UpdateStatus(JToken on, JToken hue, JToken sat, JToken bri, JToken ct, JToken reachable)
		{
			try
			{
				if (on != null)
				{
					bool p = on.ToObject<bool>();
					if (p != _power)
					{
						_power = p;
						Host.ForcePropertyChange("Power");
					}
				}
			}
			catch (Exception ex)
			{
				Host.Exception("Exception in HueLamp", ex);
			}
		}

		public virtual void UpdateReachable(bool reachable)
		{
			if (Reachable != reachable)
			{
				Reachable = reachable;
			}

			// Runs on every unreachable report, not only on the transition; the NotReachable
			// overrides announce only values that actually change.
			if (!Reachable)
			{
				NotReachable();
			}
		}

		public virtual void NotReachable()
		{
			if (_power == true)
			{
				_power = false;
				Host.ForcePropertyChange("Power");
			}
		}

		public string ConvertValueName(string name)
		{
			// Maps the value name TurnedOn to Power; other names pass through unchanged.
			switch (name)
			{
				case "TurnedOn":
					return "Power";
				default:
					return name;
			}
		}
	}
}
