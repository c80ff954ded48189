/*
 * Adds a colour temperature value, kept as 0 to 100, to a dimmable lamp. Writes are clamped and
 * scaled to the lamp's ct field before being sent through the parent HUE node. Reported ct values
 * are scaled back in UpdateStatus and announced only when they differ.
 */
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Obsolete;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.HUE.Lights
{
	[Serializable]
	[NodeInfo(DisplayName = "Color Temperature Light", Icon = "Bulb.svg", Parents = "RenriLia.HUE.Lamps, RenriLia.HUE")]
	class ColorTemperatureLight : DimmableLight
	{
		int _colorTemperature;

		public ColorTemperatureLight()
		{
		}

		public ColorTemperatureLight(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		[NodeValue(DisplayName = "Color temperature", Description = "From 153 to 500.", Template = "Dimmer", ReadOnly = false)]
		public int ColorTemperature
		{
			get { return _colorTemperature; }
			set
			{
				if (!PropertiesSetterActionEnabled)
				{
					_colorTemperature = value;
					OnPropertyChanged("ColorTemperature");
				}
				else
				{
					// Clamped before scaling, so -5 is sent as 0 and 250 as 100.
					int newValue = value;
					if (newValue > 100) newValue = 100;
					if (newValue < 0) newValue = 0;

					SendColorTemperature(newValue);
				}
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			_colorTemperature = (int)Host.GetSavedValue("ColorTemperature", ColorTemperature);
		}

		private void SendColorTemperature(int colorTemperature)
		{
			// Maps 0..100 onto ct 153..500: 50 gives (int)173.5 + 153 = 326, and 100 gives 500.
			object reg = new { ct = (int)(colorTemperature * 3.47) + 153 };
			SendState(reg);
		}

		private void SendState(object reg)
		{
			string data = JsonConvert.SerializeObject(reg);
			HUEDevice.SetLampState(this, data);
		}

		public override void UpdateStatus(JToken on, JToken hue, JToken sat, JToken bri, JToken ct, JToken reachable)
		{
			try
			{
				base.UpdateStatus(on, hue, sat, bri, ct, reachable);

				if (ct == null)
					return;
				double temperature = ct.ToObject<double>();
				int colorTemperature = 0;
				// Inverse of SendColorTemperature with truncation: ct 326 becomes 173 / 3.47 ≈
				// 49.86, stored as 49. A ct at or below 153 gives 0.
				temperature -= 153;
				if (temperature > 0)
				{
					colorTemperature = (int)(temperature / 3.47);
				}

				if (colorTemperature != _colorTemperature)
				{
					_colorTemperature = colorTemperature;
					Host.ForcePropertyChange("ColorTemperature");
				}
			}
			catch (Exception ex)
			{
				Host.Exception("Exception in HueLamp", ex);
			}
		}

		public override void NotReachable()
		{
			base.NotReachable();

			// An unreachable lamp reads as 0, announced only on change.
			if (_colorTemperature != 0)
			{
				_colorTemperature = 0;
				Host.ForcePropertyChange("ColorTemperature");
			}
		}
	}
}
