using BOSCommon.Node.Common;

namespace BOSConfig.Editors.General.Config.Messages
{
    /// <summary>A call's recipients (008 OutgoingCall): only users with a GSM number, which the call dials, are offered.</summary>
    public class RecipientTypeEditorCall : RecipientsTypeEditor
    {
        protected override bool Lists(NodeHost user)
        {
            return !string.IsNullOrEmpty(user.GetSetting("GSMNumber") as string);
        }
    }
}
