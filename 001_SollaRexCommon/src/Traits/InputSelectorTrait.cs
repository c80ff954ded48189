/*
 * Exposes a device's audio or video inputs to the Google smart-home InputSelector trait through
 * one enumeration reference: its status values list the inputs, and its current value is the
 * selected input. IsSet requires that reference to be bound. GetAttributes turns each status value
 * into an input entry and adds the ordered and command-only flags only when they are true, while
 * GetStates reports the current input as a string. FulfillCommand either selects an input by name
 * or steps to the neighbouring one, writing the chosen input's text through SetReferenceValue.
 * Start and stop attach and detach the inherited PropertyChanged handler on the reference.
 */
using System.Runtime.Serialization;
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
/// https://developers.google.com/assistant/smarthome/traits/inputselector
/// </summary>
[Serializable]
public class InputSelectorTrait : TraitBase
{
    private GoogleValueBOSEnum _inputsReference;
    private LanguageEnum _synonymsLanguageEnum;
    private bool _inputsOrdered;
    /// <summary>
    /// This flag only adds an attribute; GetStates still reports currentInput while it is set.
    /// </summary>
    private bool _commandOnly;

    public InputSelectorTrait()
    {
        InputsReference = new();
        SynonymsLanguageEnum = LanguageEnum.English;
        InputsOrdered = false;
        CommandOnly = false;
    }

    public InputSelectorTrait(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    [SettingInfo("Inputs", "List of audio or video inputs.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
    public GoogleValueBOSEnum InputsReference
    {
        get => _inputsReference;
        set
        {
            _inputsReference = value;
            OnPropertyChanged(nameof(InputsReference));
        }
    }

    [SettingInfo("Language", "Language code.", DisplayName = "Language")]
    public LanguageEnum SynonymsLanguageEnum
    {
        get => _synonymsLanguageEnum;
        set
        {
            _synonymsLanguageEnum = value;
            OnPropertyChanged(nameof(SynonymsLanguageEnum));
        }
    }

    [SettingInfo("Ordered Inputs", "True if the list of output is ordered. This also indicates that the 'next' and 'previous' functionality is available.", DisplayName = "Ordered Inputs")]
    public bool InputsOrdered
    {
        get => _inputsOrdered;
        set
        {
            _inputsOrdered = value;
            OnPropertyChanged(nameof(InputsOrdered));
        }
    }

    [SettingInfo("Command Only", "Indicates if the device supports using one-way (true) or two-way (false) communication.")]
    public bool CommandOnly
    {
        get => _commandOnly;
        set
        {
            _commandOnly = value;
            OnPropertyChanged(nameof(CommandOnly));
        }
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();
        InputsReference.PropertyChanged += PropertyChanged;
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();
        InputsReference.PropertyChanged -= PropertyChanged;
    }

    public override void GetAttributes(GoogleDevice device)
    {
        if (!IsSet())
        {
            return;
        }

        device.Traits.Add("action.devices.traits.InputSelector");
        var lInputs = InputsReference.Value;
        if (lInputs is BOSEnum oInputsBE)
        {
            var availableInputs = new List<KeyValue>();
            // Each input's Text serves as both its key and its single synonym. For example, texts
            // "HDMI 1" and "TV" give two inputs keyed "HDMI 1" and "TV", each with one name entry
            // in the chosen language.
            foreach (var eInput in oInputsBE.StatusValues)
            {
                var input = new KeyValue
                {
                    Key = eInput.Text
                };
                var names = new NameValue(SynonymsLanguageEnum);
                names.NameSynonym.Add(eInput.Text);
                input.NameValues.Add(names);
                availableInputs.Add(input);
            }
            device.Attributes.Add("availableInputs", JToken.FromObject(availableInputs));
        }

        // Both flags are left out entirely, rather than sent as false, when they are off.
        if (InputsOrdered)
        {
            device.Attributes.Add("orderedInputs", JToken.FromObject(true));
        }

        if (CommandOnly)
        {
            device.Attributes.Add("commandOnlyInputSelector", JToken.FromObject(true));
        }
    }

    public override void GetStates(JObject jStates)
    {
        if (!IsSet())
        {
            return;
        }
        AddState(jStates, "currentInput", InputsReference.GetValue().ToString());
    }

    public override bool IsSet()
    {
        if (InputsReference.Empty)
        {
            return false;
        }
        return true;
    }

    protected override ExecuteStateEnum FulfillCommand(RequestExecution command, JObject jStates)
    {
        if (command.Command == "action.devices.commands.SetInput")
        {
            // The requested key is handed to SetReferenceValue unchanged; nothing here checks that
            // it names one of the status values.
            var lNewInput = command.Params["newInput"].ToObject<string>();
            InputsReference.SetReferenceValue(lNewInput);
        }
        else if (command.Command is "action.devices.commands.NextInput" or "action.devices.commands.PreviousInput")
        {
            // GetValue supplies the current selection, whose Mode is matched against each status
            // value's Value, while Value supplies the list of inputs to step through.
            var lCurrentInput = (BOSEnum)InputsReference.GetValue();
            var boe = (BOSEnum)InputsReference.Value;
            var index = boe.StatusValues.FindIndex(x => x.Value == lCurrentInput.Mode);
            if (command.Command == "action.devices.commands.NextInput")
            {
                index++;
            }
            else
            {
                index--;
            }

            // Stepping clamps instead of wrapping: with three inputs, Next from index 2 stays at 2
            // and Previous from index 0 stays at 0. If the current Mode matches no status value,
            // FindIndex returns -1. Next then lands on 0, and Previous goes to -2 and is clamped
            // to 0, so both select the first input.
            if (index < 0)
            {
                index = 0;
            }

            if (index > (boe.StatusValues.Count - 1))
            {
                index = boe.StatusValues.Count - 1;
            }
            // The neighbour is written by its Text, the same form that SetInput passes on.
            InputsReference.SetReferenceValue(boe.StatusValues[index].Text);
        }

        return ExecuteStateEnum.SUCCESS;
    }

    protected override List<string> SupportedCommands =>
    [
        "action.devices.commands.SetInput",
        "action.devices.commands.NextInput",
        "action.devices.commands.PreviousInput"
    ];
}
