/*
 * Runs a validator chosen by name at run time. The name is resolved under the BOSConfig.Validators
 * namespace, for example "EIB.AddressValidator", a new instance is created, and its Message is
 * shown in an error box on failure.
 */
using BOSCommon.Node.Common;
using System;
using System.Windows.Forms;

namespace BOSConfig.Validators;

public static class ValidatorHelper
{
    public static bool Validate(string validatorName, NodeHost host, ref object value)
    {
        if (string.IsNullOrEmpty(validatorName)) return true;
        var type = Type.GetType($"BOSConfig.Validators.{validatorName}, BOSConfig, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null");

        // An empty or unknown name counts as valid.
        if (type == null) return true;
        var typeInstance = Activator.CreateInstance(type);

        if (typeInstance is IAutoCorrectAttribute correctAttribute)
            value = correctAttribute.GetCorrectedValue(value);

        if (typeInstance is not IValidationAttribute attribute || attribute.Validate(host, value)) return true;

        MessageBox.Show(attribute.Message, "", MessageBoxButtons.OK,
            MessageBoxIcon.Error);

        return false;
    }
}
