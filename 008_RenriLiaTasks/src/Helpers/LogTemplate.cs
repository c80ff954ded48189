/*
 * Copies display settings from an input value onto every property of a node marked with
 * NodeValueAttribute. ApplyValueSettings checks once per call whether the input's template is
 * among the children of the Double templates folder under the host's building node. If it is,
 * SetTemplateValues copies the template, image, unit, range and decimal places. Otherwise
 * SetDefaultValues resets each marked property to the Label template with no decimals.
 */
using System.Collections.Generic;
using System.Linq;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.References;

namespace RenriLia.Tasks.Helpers;

public static class LogTemplate
{
    public static void ApplyValueSettings(NodeBase node, ValueReference inputValue)
    {
        // A missing input value, value data, node or host leaves the node unchanged.
        if (inputValue?.ValueData == null || node?.Host == null) return;

        bool isDoubleTemplate = GetDoubleTemplatesList(node.Host.BuildingNode).Contains(inputValue.ValueData.Template);

        foreach (var propertyInfo in node.GetType().GetProperties())
        {
            if (!propertyInfo.GetCustomAttributes(typeof(NodeValueAttribute), true).Any()) continue;

            var propertyName = propertyInfo.Name;

            if (isDoubleTemplate)
            {
                SetTemplateValues(node.Host, inputValue, propertyName);
            }
            else
            {
                SetDefaultValues(node.Host, propertyName);
            }
        }
    }

    private static void SetTemplateValues(NodeHost host, ValueReference inputValue, string propertyName)
    {
        host.SetValueSetting(propertyName, nameof(TemplateBase.Template), inputValue.ValueData.Template);
        host.SetValueSetting(propertyName, nameof(TemplateBase.Image), inputValue.ValueData.Image);
        host.SetValueSetting(propertyName, nameof(TemplateBase.Unit), inputValue.ValueData.Unit);
        host.SetValueSetting(propertyName, nameof(TemplateBase.MinValue), inputValue.ValueData.MinValue);
        host.SetValueSetting(propertyName, nameof(TemplateBase.MaxValue), inputValue.ValueData.MaxValue);
        host.SetValueSetting(propertyName, nameof(TemplateBase.DecimalPlaces), inputValue.ValueData.DecimalPlaces);
    }

    private static void SetDefaultValues(NodeHost host, string propertyName)
    {
        // Only Template and DecimalPlaces are reset here; image, unit and range keep whatever they
        // held before.
        host.SetValueSetting(propertyName, nameof(TemplateBase.Template), "Label");
        host.SetValueSetting(propertyName, nameof(TemplateBase.DecimalPlaces), 0);
    }

    private static List<string> GetDoubleTemplatesList(NodeHost mainNode)
    {
        var templateNames = new List<string>();
        var toggleControlPath = @"General\Templates\Controls\Double";
        var toggleControlFolder = mainNode?.GetNode(toggleControlPath, true);
        // When the main node is null or the folder is not found, the list stays empty, so every
        // input gets the default settings.
        if (toggleControlFolder != null)
        {
            templateNames.Add("");
            foreach (var child in toggleControlFolder.GetChildren())
            {
                templateNames.Add(child.Name);
            }
        }
        return templateNames;
    }
}
