/*
 * Adds a brightness value, kept as 0 to 100, to an on/off lamp. It is scaled to the lamp's bri
 * field when sent and scaled back when reported, with a change announced only when the converted
 * value differs.
 */
using BOSCommon.Node.Attributes;
using BOSCommon.Obsolete;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace RenriLia.HUE.Lights
{
	[Serializable]
	[NodeInfo(DisplayName = "Dimmable Light", Icon = "Bulb.svg", Parents = "RenriLia.HUE.Lamps, RenriLia.HUE")]
	class DimmableLight : OnOffLight
	{
		int _brightness;

		public DimmableLight()
		{
		}

		public DimmableLight(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		[NodeValue(DisplayName = "Brightness", Description = "Brightness value.", Template = "Dimmer", ReadOnly = false)]
		public int Brightness
		{
			get { return _brightness; }
			set
			{
				if (!PropertiesSetterActionEnabled)
				{
					_brightness = value;
					OnPropertyChanged("Brightness");
				}
				else
				{
					// Clamped to 0..100 before sending, so 120 is sent as 100.
					int newValue = value;
					if (newValue > 100) newValue = 100;
					if (newValue < 0) newValue = 0;

					SendBrightness(newValue);
				}
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			_brightness = (int)Host.GetSavedValue("Brightness", _brightness);
		}
		
		private void SendBrightness(double value)
		{
			// Scales 0..100 onto bri: 50 gives (int)127.0 = 127, and 100 gives 254.
			string data = JsonConvert.SerializeObject(new { bri = (int)(value * 2.54) });
			HUEDevice.SetLampState(this, data);
		}

		public override void UpdateStatus(JToken on, JToken hue, JToken sat, JToken bri, JToken ct, JToken reachable)
		{
			try
			{
				base.UpdateStatus(on, hue, sat, bri, ct, reachable);

				if (bri != null)
				{
					// Rounded rather than truncated, so bri 127 maps back to 50.
					int brightness = (int)Math.Round(bri.ToObject<double>() / 2.54);

					if (brightness != _brightness)
					{
						_brightness = brightness;
						Host.ForcePropertyChange("Brightness");
					}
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

			// An unreachable lamp reads as 0 brightness, announced only on change.
			if (_brightness != 0)
			{
				_brightness = 0;
				Host.ForcePropertyChange("Brightness");
			}
		}
	}
}
