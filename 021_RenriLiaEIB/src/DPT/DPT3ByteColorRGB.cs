/*
 * Converts between a KNX 3-byte RGB telegram and a Color value, and keeps eight favourite colours
 * that are restored from the host's saved values at init. Incoming bytes are read as red, green,
 * blue. Outgoing values are written in the same order, and alpha is dropped. When
 * PropertiesSetterActionEnabled is false, the Value and favourite setters only store the value.
 * When it is true, Value goes to the bus through OnDataSend, and a changed favourite is pushed to
 * the host's value data and property-change notification.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Drawing;
using BOSCommon.Node.Attributes;

namespace RenriLia.EIB.DPT;

/// <summary>
/// DPT232 data point to exchange data with values of type DPT3ByteColourRGBType.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "232.000 3 Byte Color RGB", Icon = "DeviceRGBMixer.svg", Info = "Object for exchanging data with values of type DPT3ByteColourRGBType.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT3ByteColorRGB : Common.EIBDataPoint
{
    #region Fields

    /// <summary>
    /// Backing field for ValueType; it is set to ColorRGB in OnCreate.
    /// </summary>
    private DPT3ByteColorRGBType valueType;

    /// <summary>
    /// Index-addressed store behind FavColor1 to FavColor8 (indices 0 to 7); OnInit walks its Count
    /// and uses its current entries as defaults when nothing was saved.
    /// </summary>
    private readonly FavouriteColors _favouriteColors = new();

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="DPT3ByteColorRGB"/>.
    /// </summary>
    public DPT3ByteColorRGB()
    {
        // Starts black so the Value getter's cast to Color has something to read before any
        // telegram arrives.
        ValueObject = Color.FromArgb(0, 0, 0);
    }

    /// <summary>
    /// Constructor required by the serialization mechanism.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ctxt"></param>
    public DPT3ByteColorRGB(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Methods

    protected override void OnCreate()
    {
        base.OnCreate();

        ValueObject = Color.FromArgb(0, 0, 0);
        ValueType = DPT3ByteColorRGBType.ColorRGB;
    }

    protected override void OnInit()
    {
        base.OnInit();

        // Each index i maps to the saved-value key "FavColor{i+1}". For example, i = 0 gives
        // "FavColor1", which matches the property name used by SetFavouriteColor. An index with no
        // switch case below is read but not applied.
        for (int i = 0; i < _favouriteColors.Count; i++)
        {
            string favColorName = $"FavColor{i + 1}";
            Color defaultColor = _favouriteColors[i];
            // The collection's current entry is the fallback when the host has nothing saved under
            // that key.
            Color savedColor = (Color)Host.GetSavedValue(favColorName, defaultColor);

            // Assigning through the property routes through SetFavouriteColor, so with setter
            // actions enabled the host is notified only when the restored colour differs.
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

    #endregion Methods

    #region Properties

    /// <summary>
    /// Value type of the data point.
    /// </summary>
    [NodeSetting(DisplayName = "Value Type", Category = "	Value", Description = "Sub type of the data point.")]
    public DPT3ByteColorRGBType ValueType
    {
        get => valueType;
        set
        {
            valueType = value;
            OnPropertyChanged(nameof(ValueType));
        }
    }

    /// <summary>
    /// Current value of the data point.
    /// </summary>
    [NodeValue(DisplayName = "Color", Description = "Color value.")]
    public Color Value
    {
        get => (Color)ValueObject;
        set
        {
            // With setter actions disabled the value is stored directly and nothing is sent;
            // otherwise this setter leaves ValueObject untouched and only hands the colour to
            // OnDataSend.
            if (!PropertiesSetterActionEnabled)
            {
                ValueObject = value;
                return;
            }

            OnDataSend(value, false);
        }
    }

    [NodeValue(DisplayName = "Favourite Color 1")]
    public Color FavColor1
    {
        get => _favouriteColors[0];
        set => SetFavouriteColor(0, value, nameof(FavColor1));
    }

    [NodeValue(DisplayName = "Favourite Color 2")]
    public Color FavColor2
    {
        get => _favouriteColors[1];
        set => SetFavouriteColor(1, value, nameof(FavColor2));
    }

    [NodeValue(DisplayName = "Favourite Color 3")]
    public Color FavColor3
    {
        get => _favouriteColors[2];
        set => SetFavouriteColor(2, value, nameof(FavColor3));
    }

    [NodeValue(DisplayName = "Favourite Color 4")]
    public Color FavColor4
    {
        get => _favouriteColors[3];
        set => SetFavouriteColor(3, value, nameof(FavColor4));
    }

    [NodeValue(DisplayName = "Favourite Color 5")]
    public Color FavColor5
    {
        get => _favouriteColors[4];
        set => SetFavouriteColor(4, value, nameof(FavColor5));
    }

    [NodeValue(DisplayName = "Favourite Color 6")]
    public Color FavColor6
    {
        get => _favouriteColors[5];
        set => SetFavouriteColor(5, value, nameof(FavColor6));
    }

    [NodeValue(DisplayName = "Favourite Color 7")]
    public Color FavColor7
    {
        get => _favouriteColors[6];
        set => SetFavouriteColor(6, value, nameof(FavColor7));
    }

    [NodeValue(DisplayName = "Favourite Color 8")]
    public Color FavColor8
    {
        get => _favouriteColors[7];
        set => SetFavouriteColor(7, value, nameof(FavColor8));
    }

    /// <summary>
    /// Shared setter for all eight favourites: stores into the collection slot and, when setter
    /// actions are enabled, notifies the host under the given property name.
    /// </summary>
    private void SetFavouriteColor(int index, Color newValue, string propertyName)
    {
        if (!PropertiesSetterActionEnabled)
        {
            _favouriteColors[index] = newValue;
            return;
        }

        // An unchanged colour returns early, so the host sees no redundant value-change or
        // property-change calls.
        if (newValue.Equals(_favouriteColors[index]))
            return;

        _favouriteColors[index] = newValue;
        // Both null-conditionals let the store succeed even when there is no host or no value data
        // for that name.
        Host?.GetValueData(propertyName)?.ObjectValueChanged(newValue);
        Host?.ForcePropertyChange(propertyName);
    } 

    [NodeFunction(Hidden = true)]
    public List<Color> GetColorFavourites()
    {
        // List order matches slot indices 0 to 7, the same indices SaveColorFavourite accepts.
        List<Color> colors = new List<Color>()
        {
            FavColor1, FavColor2, FavColor3, FavColor4, FavColor5, FavColor6, FavColor7, FavColor8
        };
        return colors;
    }

    [NodeFunction(Hidden = true)]
    public void SaveColorFavourite(byte a, byte r, byte g, byte b, int index)
    {
        // Out-of-range indices such as -1 are ignored silently rather than throwing.
        if (index < 0 || index >= _favouriteColors.Count)
            return;

        // Alpha is kept in the stored favourite even though GetSendData never transmits it.
        Color newColor = Color.FromArgb(a, r, g, b);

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
        // Always reports that there is no white channel.
        return false;
    }

    public override object GetReceivedValue(byte[] data)
    {
        // Telegrams shorter than 3 bytes decode as black, and bytes past the third are ignored.
        // For example, {255, 128, 0} decodes to R 255, G 128, B 0.
        if (data.Length < 3)
            return Color.FromArgb(0, 0, 0);

        return Color.FromArgb(data[0], data[1], data[2]);
    }

    public override byte[] GetSendData(object value)
    {
        var result = new byte[3];

        // A value that is not a Color makes this cast throw InvalidCastException.
        var color = (Color)value;

        result[0] = color.R;
        result[1] = color.G;
        result[2] = color.B;

        return result;
    }

    public override void SetValueType(int typeNumber)
    {
        // Numbers that are not defined in DPT3ByteColorRGBType are ignored, and the current
        // ValueType is kept.
        if (Enum.IsDefined(typeof(DPT3ByteColorRGBType), typeNumber))
            ValueType = (DPT3ByteColorRGBType)typeNumber;
    }

    #endregion Properties
}
