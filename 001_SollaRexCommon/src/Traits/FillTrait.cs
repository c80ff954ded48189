/*
 * Exposes a fill-or-drain device to the Google smart-home Fill trait through three bound value
 * references: a required boolean for the filled state, an optional integer percentage and an
 * optional enumeration of named levels. IsSet depends only on the boolean being bound, so
 * GetAttributes and GetStates add nothing until it is. OnStartAsync subscribes the inherited
 * PropertyChanged handler to all three references and OnStopAsync removes the same handlers, so
 * calls to the two must come in pairs. GetAttributes describes the available levels and whether
 * percent is supported, GetStates reports current values, and FulfillCommand writes an incoming
 * Fill command back into the bound references.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BOSCommon.Helpers;
using BOSCommon.Object.Attributes;
using BOSCommon.References;
using BOSCommon.ValueTypes;
using SollaRex.Common.Attributes;
using SollaRex.Common.Data;
using SollaRex.Common.Enums;
using SollaRex.Common.Helpers;
using SollaRex.Common.References;
using Newtonsoft.Json.Linq;

namespace SollaRex.Common.Traits;

/// <summary>
/// https://developers.google.com/assistant/smarthome/traits/fill
/// </summary>
[Serializable]
public class FillTrait : TraitBase
{
    private GoogleValueBoolean _filledReference;
    private GoogleValueInteger _fillPercentage;
    private GoogleValueBOSEnum _fillLevels;
    /// <summary>
    /// Used only to tag each advertised level with a language; it has no effect on states or
    /// commands.
    /// </summary>
    private LanguageEnum _fillModesLanguageEnum;
    /// <summary>
    /// Copied as-is into the advertised levels object; nothing here checks that the enumeration's
    /// status values really are in order.
    /// </summary>
    private bool _ordered;

    public FillTrait()
    {
        // The parameterless constructor starts with unbound references and with English, unordered
        // levels; the serialization constructor below sets nothing itself.
        FilledReference = new GoogleValueBoolean();
        FillPercentageReference = new GoogleValueInteger();
        FillLevelsReference = new GoogleValueBOSEnum();
        FillModesLanguageEnum = LanguageEnum.English;
        Ordered = false;
    }

    public FillTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    [SettingInfo("Filled", "True when command is to fill, false to drain.", ObjectReferenceTypeFilter = "System.Boolean, System.Private.CoreLib")]
    public GoogleValueBoolean FilledReference
    {
        get => _filledReference;
        set
        {
            _filledReference = value;
            OnPropertyChanged(nameof(FilledReference));
        }
    }

    [SettingInfo("Fill Percentage", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Double, System.Private.CoreLib")]
    public GoogleValueInteger FillPercentageReference
    {
        get => _fillPercentage;
        set
        {
            _fillPercentage = value;
            OnPropertyChanged(nameof(FillPercentageReference));
        }
    }

    [SettingInfo("Fill Levels", "[Optional]", Category = "Fill Levels", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
    public GoogleValueBOSEnum FillLevelsReference
    {
        get => _fillLevels;
        set
        {
            _fillLevels = value;
            OnPropertyChanged(nameof(FillLevelsReference));
        }
    }

    [SettingInfo("Language", "Language of fill levels.", DisplayName = "Language", Category = "Fill Levels")]
    public LanguageEnum FillModesLanguageEnum
    {
        get => _fillModesLanguageEnum;
        set
        {
            _fillModesLanguageEnum = value;
            OnPropertyChanged(nameof(FillModesLanguageEnum));
        }
    }

    [SettingInfo("Ordered", "If true, the device handles additional grammar for increase or decrease logic, as represented by the levels array",
        Category = "Fill Levels", DisplayName = "Ordered")]
    public bool Ordered
    {
        get => _ordered;
        set
        {
            _ordered = value;
            OnPropertyChanged(nameof(Ordered));
        }
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        // The handlers are attached to whichever reference objects exist at start. The setters do
        // not move subscriptions, so a reference replaced while the trait is started keeps the old
        // subscription and the new one has none.
        FilledReference.PropertyChanged += PropertyChanged;
        FillPercentageReference.PropertyChanged += PropertyChanged;
        FillLevelsReference.PropertyChanged += PropertyChanged;
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();
        FilledReference.PropertyChanged -= PropertyChanged;
        FillPercentageReference.PropertyChanged -= PropertyChanged;
        FillLevelsReference.PropertyChanged -= PropertyChanged;
    }

    public override void GetAttributes(GoogleDevice device)
    {
        if (!IsSet())
        {
            return;
        }

        device.Traits.Add("action.devices.traits.Fill");
        // Levels are advertised only when the bound value is a BOSEnum. Each status value's Text
        // becomes both the level name and its only synonym, under one language entry. For example,
        // status texts "Low" and "Full" in English give two levels, each with one value entry
        // whose synonym list holds just its own text.
        if (FillLevelsReference.Value is BOSEnum boe)
        {
            var aStatusValue = new AvailableLevels
            {
                Ordered = Ordered
            };
            var sLanguage = EnumHelper.GetEnumDescription(FillModesLanguageEnum);
            foreach (var eMode in boe.StatusValues)
            {
                var aStatus = new AvailableLevel
                {
                    LevelName = eMode.Text
                };
                var aValues = new AvailableLevelValue()
                {
                    Language = sLanguage
                };
                aValues.LevelSynonym.Add(eMode.Text);
                aStatus.LevelValues.Add(aValues);
                aStatusValue.Levels.Add(aStatus);
            }

            device.Attributes.Add("availableFillLevels", JToken.FromObject(aStatusValue));
        }

        // Percent support is declared just because the percentage reference is bound; its current
        // value is not read here.
        if (!FillPercentageReference.Empty)
        {
            device.Attributes.Add("supportsFillPercent", JToken.FromObject(true));
        }
    }

    public override void GetStates(JObject jStates)
    {
        if (!IsSet())
        {
            return;
        }
        // isFilled is always reported, because IsSet guarantees the boolean reference is bound.
        // The level and percent states appear only when their references are bound: the level as
        // the string form of its value, and the percent cast to int.
        AddState(jStates, "isFilled", (bool)FilledReference.GetValue());
        if (!FillLevelsReference.Empty)
        {
            AddState(jStates, "currentFillLevel", FillLevelsReference.GetValue().ToString());
        }

        if (!FillPercentageReference.Empty)
        {
            AddState(jStates, "currentFillPercent", (int)FillPercentageReference.GetValue());
        }
    }

    public override bool IsSet()
    {
        if (FilledReference.Empty)
        {
            return false;
        }

        return true;
    }

    protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
    {
        if (command.Command == "action.devices.commands.Fill")
        {
            // The fill flag is read unconditionally. Level and percent are written only when the
            // request carries them and the matching reference is bound, so a parameter aimed at an
            // unbound reference is ignored.
            var lFilled = command.Params["fill"].ToObject<bool>();
            FilledReference.SetReferenceValue(lFilled);
            if (command.Params.ContainsKey("fillLevel") && !FillLevelsReference.Empty)
            {
                FillLevelsReference.SetReferenceValue(command.Params["fillLevel"].ToObject<string>());
            }

            if (command.Params.ContainsKey("fillPercent") && !FillPercentageReference.Empty)
            {
                FillPercentageReference.SetReferenceValue(command.Params["fillPercent"].ToObject<int>());
            }
        }

        // Every path returns SUCCESS, including a command other than Fill, and any result from
        // SetReferenceValue is not passed on.
        return ExecuteStateEnum.SUCCESS;
    }

    protected override List<string> SupportedCommands =>
    [
        "action.devices.commands.Fill"
    ];
}
