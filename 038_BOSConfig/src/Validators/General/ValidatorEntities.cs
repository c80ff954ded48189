/*
 * Validators for backup counts, email, users, holiday dates and passwords. Each returns a bool and
 * exposes a Message that ValidatorHelper shows on failure. Several rewrite Message inside Validate
 * to say which rule failed; this is sound because the helper creates a fresh instance for every
 * check. The user checks ask the users host through CallFunction, passing the node's path, and
 * cast its answer to bool. The password check opens a modal confirm dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using BOSCommon.Data;
using BOSCommon.Node.Common;
using System.Windows.Forms;

namespace BOSConfig.Validators.General;

[AttributeUsage(AttributeTargets.Property)]
public class BackupsToKeepValidator : Attribute, IValidationAttribute
{
    public string Message { get; set; } = "Please enter a number of backups between 1 and 50.";
    public bool Validate(NodeHost host, object value)
    {
        // The pattern match rejects non-int values without throwing. The range is inclusive, so 1
        // and 50 pass while 0 and 51 fail.
        return value is int backupCount && backupCount >= 1 && backupCount <= 50;
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class EmailValidator : Attribute, IValidationAttribute
{
    public string Message { get; set; }
    public bool Validate(NodeHost host, object value)
    {
        // Empty or null passes. Otherwise the helper's own explanation replaces Message so that it
        // is what the user sees.
        if (string.IsNullOrEmpty((string)value))
        {
            return true;
        }

        (bool isValid, string validationMessage) = DorroFen.Helpers.EmailValidator.ValidateEmail((string)value);

        if (isValid)
        {
            return true;
        }
        Message = validationMessage;
        return false;
    }
}

class EnabledValidator : Attribute, IValidationAttribute
{
    private string mMessage = "";

    public string Message
    {
        get => mMessage;
        set => mMessage = value;
    }

    public bool Validate(NodeHost host, object value)
    {
        // Passes only when the host function AdministratorExistsEnabledValidator returns true for
        // this node's path.
        if ((bool)host.UsersHost.CallFunction("AdministratorExistsEnabledValidator", host.Path))
            return true;

        mMessage = "There must be at least one Administrator enabled.";
        return false;
    }
}

/// <summary>
/// Both bounds are exclusive. Subclasses return a fixed Message and ignore writes to it. The class
/// is not an Attribute, but ValidatorHelper only needs IValidationAttribute and a parameterless
/// constructor.
/// </summary>
public abstract class HolidayValidator : IValidationAttribute
{
    public abstract string Message { get; set; }
    public abstract int ValueFrom { get; }
    public abstract int ValueTo { get; }

    public bool Validate(NodeHost host, object value)
    {
        try
        {
            var val = (int)value;
            // Example: DaysAfterHolidayValidator's bounds of -401 and 401 accept -400 to 400. A
            // value that is not a boxed int fails the cast and returns false.
            if (val > ValueFrom && val < ValueTo)
                return true;
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }
}

public class DayValidator : HolidayValidator
{
    public override int ValueFrom => 0;
    public override int ValueTo => 32;
    public override string Message
    {
        get => "Day value should be from 1 to 31.";
        set { }
    }
}

public class MonthValidator : HolidayValidator
{
    public override int ValueFrom => 0;
    public override int ValueTo => 13;
    public override string Message
    {
        get => "Month value should be from 1 to 12.";
        set { }
    }
}
public class WeekOfMonthValidator : HolidayValidator
{
    public override int ValueFrom => 0;
    public override int ValueTo => 6;
    public override string Message
    {
        get => "Week of month value should be from 1 to 5.";
        set { }
    }
}
public class DaysAfterHolidayValidator : HolidayValidator
{
    public override int ValueFrom => -401;
    public override int ValueTo => 401;
    public override string Message
    {
        get => "Value should be from -400 to 400.";
        set { }
    }
}
public class FixedDateStartYearValidator : HolidayValidator
{
    public override int ValueFrom => 0;
    public override int ValueTo => 3001;
    public override string Message
    {
        get => "Value should be from 1 to 3000.";
        set { }
    }
}
public class FixedDayXYearsValidator : HolidayValidator
{
    public override int ValueFrom => 0;
    public override int ValueTo => 101;
    public override string Message
    {
        get => "Value should be from 1 to 100.";
        set { }
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class PasswordValidator : Attribute, IValidationAttribute
{
    private string mMessage = "";

    public string Message
    {
        get => mMessage;
        set => mMessage = value;
    }

    public bool Validate(NodeHost host, object value)
    {
        if (string.IsNullOrEmpty((string)value))
        {
            mMessage = "Password can not be empty.";
            return false;
        }

        // A non-empty password must be typed again in a modal dialog. Closing the dialog without
        // OK returns false and leaves Message unchanged.
        var passwordValidatorForm = new PasswordValidatorForm();
        if (passwordValidatorForm.ShowDialog() == DialogResult.OK)
        {
            if (passwordValidatorForm.Password != (string)value)
            {
                mMessage = "Passwords don't match.";
                return false;
            }
            return true;
        }
        return false;
    }
}

public class PasswordValidatorForm : Form
{
    public string Password;

    private IContainer components;
    private TextBox textBoxPassConfirm;
    private Label label1;
    private Button button1;

    public PasswordValidatorForm()
    {
        InitializeComponent();
    }

    private void button1_Click(object sender, EventArgs e)
    {
        // Password is set only here, together with DialogResult.OK, which PasswordValidator checks
        // before comparing the two entries.
        Password = textBoxPassConfirm.Text;
        DialogResult = DialogResult.OK;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        textBoxPassConfirm = new TextBox();
        label1 = new Label();
        button1 = new Button();
        SuspendLayout();
        // 
        // textBoxPassConfirm
        // 
        textBoxPassConfirm.Location = new Point(15, 25);
        textBoxPassConfirm.Name = "textBoxPassConfirm";
        textBoxPassConfirm.PasswordChar = '*';
        textBoxPassConfirm.Size = new Size(202, 20);
        textBoxPassConfirm.TabIndex = 0;
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(12, 9);
        label1.Name = "label1";
        label1.Size = new Size(94, 13);
        label1.TabIndex = 1;
        label1.Text = "Confirm Password:";
        // 
        // button1
        // 
        button1.Location = new Point(142, 51);
        button1.Name = "button1";
        button1.Size = new Size(75, 23);
        button1.TabIndex = 2;
        button1.Text = "OK";
        button1.UseVisualStyleBackColor = true;
        button1.Click += button1_Click;
        // 
        // PasswordValidatorForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(235, 90);
        Controls.Add(button1);
        Controls.Add(textBoxPassConfirm);
        Controls.Add(label1);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = "PasswordValidatorForm";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Password";
        ResumeLayout(false);
        PerformLayout();
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class PrivilegesValidator : Attribute, IValidationAttribute
{
    private string mMessage = "";

    public string Message
    {
        get => mMessage;
        set => mMessage = value;
    }

    public bool Validate(NodeHost host, object value)
    {
        // Only setting the type to Administrator needs the host check; every other type passes.
        // The value must be a UserType, because the cast is not guarded.
        if ((UserType)value != UserType.Administrator) return true;

        if ((bool)host.UsersHost.CallFunction("AdministratorExistsEnabledValidator", host.Path))
            return true;

        mMessage = "There must be at least one Administrator enabled.";
        return false;
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class UsernameValidator : Attribute, IValidationAttribute
{
    private string mMessage = "Username already exists.";

    public string Message
    {
        get => mMessage;
        set => mMessage = value;
    }

    public bool Validate(NodeHost host, object value)
    {
        if (string.IsNullOrEmpty((string)value))
        {
            mMessage = "Username can not be empty.";

            return false;
        }

        // An empty name fails before any host call. Otherwise the host says whether the name is
        // already taken under this node's path.
        if (!(bool)host.UsersHost.CallFunction("UserNameExists", host.Path, (string)value)) return true;

        mMessage = $"Username {(string)value} already exists.";

        return false;
    }
}
