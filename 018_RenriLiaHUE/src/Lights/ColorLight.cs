/*
 * Adds a colour and favourite colour slots to a dimmable lamp. While PropertiesSetterActionEnabled
 * is false, the setters only store and announce a value. Otherwise Color is converted to HSV and
 * sent as JSON through the parent HUE node, and _color changes only when UpdateStatus later
 * reports the lamp's state. UpdateStatus and NotReachable run the base steps first, then handle
 * colour. OnInit restores colour and favourites from the host's saved values after the base class
 * restores its own.
 */
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;
using BOSCommon.Obsolete;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RenriLia.HUE.Lights
{
	[Serializable]
	[NodeInfo(DisplayName = "Color Light", Icon = "Bulb.svg", Parents = "RenriLia.HUE.Lamps, RenriLia.HUE")]
	class ColorLight : DimmableLight
	{
		/// <summary>
		/// Starts empty; UpdateStatus uses IsEmpty to choose between building a new Color and
		/// updating this one in place.
		/// </summary>
		Color _color = new Color();
		/// <summary>
		/// FavColor1 to FavColor8 read and write slots 0 to 7; the loops in SaveColorFavourite and
		/// OnInit bound themselves by its Count.
		/// </summary>
		FavouriteColors _favouriteColors = new FavouriteColors();

		public ColorLight()
		{
		}

		public ColorLight(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			Color = new Color();
		}

		bool cEnableWhiteChannel;
		[NodeSetting(DisplayName = "Enable White Channel", Category = "Color Settings", Hidden = true)]
		public bool EnableWhiteChannel
		{
			get { return cEnableWhiteChannel; }
			set
			{
				cEnableWhiteChannel = value;
				OnPropertyChanged("EnableWhiteChannel");
			}
		}

		[NodeValue(DisplayName = "Color", Description = "Color value.", ReadOnly = false)]
		public Color Color
		{
			get { return _color; }
			set
			{
				// With setter actions on, the value goes to the lamp and _color is left for
				// UpdateStatus to set.
				if (!PropertiesSetterActionEnabled)
				{
					_color = value;
					OnPropertyChanged("Color");
				}
				else
				{
					SetColor(value);
				}
			}
		}

		/// <summary>
		/// The setter delegates to SetFavouriteColor, then raises OnPropertyChanged even when that
		/// method returned early on an equal value.
		/// </summary>
		[NodeValue(DisplayName = "Favourite Color 1")]
		public Color FavColor1
		{
			get { return _favouriteColors[0]; }
			set
			{
				SetFavouriteColor(0, value, "FavColor1");
				OnPropertyChanged("FavColor1");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 2")]
		public Color FavColor2
		{
			get { return _favouriteColors[1]; }
			set
			{
				SetFavouriteColor(1, value, "FavColor2");
				OnPropertyChanged("FavColor2");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 3")]
		public Color FavColor3
		{
			get { return _favouriteColors[2]; }
			set
			{
				SetFavouriteColor(2, value, "FavColor3");
				OnPropertyChanged("FavColor3");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 4")]
		public Color FavColor4
		{
			get { return _favouriteColors[3]; }
			set
			{
				SetFavouriteColor(3, value, "FavColor4");
				OnPropertyChanged("FavColor4");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 5")]
		public Color FavColor5
		{
			get { return _favouriteColors[4]; }
			set
			{
				SetFavouriteColor(4, value, "FavColor5");
				OnPropertyChanged("FavColor5");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 6")]
		public Color FavColor6
		{
			get { return _favouriteColors[5]; }
			set
			{
				SetFavouriteColor(5, value, "FavColor6");
				OnPropertyChanged("FavColor6");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 7")]
		public Color FavColor7
		{
			get { return _favouriteColors[6]; }
			set
			{
				SetFavouriteColor(6, value, "FavColor7");
				OnPropertyChanged("FavColor7");
			}
		}

		[NodeValue(DisplayName = "Favourite Color 8")]
		public Color FavColor8
		{
			get { return _favouriteColors[7]; }
			set
			{
				SetFavouriteColor(7, value, "FavColor8");
				OnPropertyChanged("FavColor8");
			}
		}

		/// <summary>
		/// With setter actions off, the slot is overwritten with no host notice. With them on, an
		/// equal colour is ignored. A new colour is stored, the host's value data is updated and a
		/// property change is forced, each notice skipped when Host or the value data is null.
		/// </summary>
		private void SetFavouriteColor(int index, Color newValue, string propertyName)
		{
			if (!PropertiesSetterActionEnabled)
			{
				_favouriteColors[index] = newValue;
				return;
			}

			if (newValue.Equals(_favouriteColors[index]) == true)
				return;
			_favouriteColors[index] = newValue;
			Host?.GetValueData(propertyName)?.ObjectValueChanged(newValue);
			Host?.ForcePropertyChange(propertyName);
		}

		[NodeFunction(Hidden = true)]
		public List<Color> GetColorFavourites()
		{
			return new List<Color> { FavColor1, FavColor2, FavColor3, FavColor4, FavColor5, FavColor6, FavColor7, FavColor8 };
		}

		[NodeFunction(Hidden = true)]
		public void SaveColorFavourite(byte a, byte r, byte g, byte b, int index)
		{
			// Out-of-range indices are ignored; valid ones go through the FavColorN properties so
			// the host is notified as in SetFavouriteColor.
			if (index < 0 || index >= _favouriteColors.Count)
				return;
			var newColor = Color.FromArgb(a, r, g, b);
			switch (index)
			{
				case 0: FavColor1 = newColor; break;
				case 1: FavColor2 = newColor; break;
				case 2: FavColor3 = newColor; break;
				case 3: FavColor4 = newColor; break;
				case 4: FavColor5 = newColor; break;
				case 5: FavColor6 = newColor; break;
				case 6: FavColor7 = newColor; break;
				case 7: FavColor8 = newColor; break;
			}
		}

		[NodeFunction(Hidden = true)]
		public bool GetWhiteChannelSetting()
		{
			return EnableWhiteChannel;
		}

		protected override void OnInit()
		{
			base.OnInit();

			// The current _color is the fallback when nothing was saved under Color.
			_color = (Color)Host.GetSavedValue("Color", _color);
			// Reset to false on every init rather than restored.
			EnableWhiteChannel = false;


			// Slot i is read under FavColor plus i+1, e.g. slot 0 as FavColor1. It falls back to
			// its current value and is assigned through its property.
			for (int i = 0; i < _favouriteColors.Count; i++)
			{
				var favColorName = $"FavColor{i + 1}";
				var previousColor = _favouriteColors[i];
				var savedColor = (Color)Host.GetSavedValue(favColorName, previousColor);
				switch (i)
				{
					case 0: FavColor1 = savedColor; break;
					case 1: FavColor2 = savedColor; break;
					case 2: FavColor3 = savedColor; break;
					case 3: FavColor4 = savedColor; break;
					case 4: FavColor5 = savedColor; break;
					case 5: FavColor6 = savedColor; break;
					case 6: FavColor7 = savedColor; break;
					case 7: FavColor8 = savedColor; break;
				}
			}
		}

		private void SetColor(Color value)
		{
			// The three HSV components are truncated to int and sent together as hue, sat and bri.
			double[] hsv = Common.ColorConverters.RGBtoHSV(value);
			string data = JsonConvert.SerializeObject(new { hue = (int)hsv[0], sat = (int)hsv[1], bri = (int)hsv[2] });
			HUEDevice.SetLampState(this, data);
		}

		public override void UpdateStatus(JToken on, JToken hue, JToken sat, JToken bri, JToken ct, JToken reachable)
		{
			try
			{
				// The base chain catches its own exceptions, so a failure in power or brightness
				// handling does not stop the colour step.
				base.UpdateStatus(on, hue, sat, bri, ct, reachable);

				if (hue != null && sat != null && bri != null)
				{
					double h = hue.ToObject<double>();
					double s = sat.ToObject<double>();
					double v = bri.ToObject<double>();
					byte[] rgb = Common.ColorConverters.HSVtoRGB(h, s, v);

					// An empty colour is replaced and always announced; otherwise Update changes
					// it in place and its result gates the notification.
					if (_color.IsEmpty)
					{
						_color = new Color(Color.FromArgb(rgb[0], rgb[1], rgb[2]));
						Host.ForcePropertyChange("Color");
					}
					else
					{
						if (_color.Update(rgb[0], rgb[1], rgb[2]))
						{
							Host.ForcePropertyChange("Color");
						}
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

			// An unreachable lamp reads as black, announced only when Update reports a change.
			if (_color.Update(0, 0, 0))
			{
				Host.ForcePropertyChange("Color");
			}
		}
	}
}
