using System.Runtime.Serialization;
using BOSCommon.Helpers;
using BOSCommon.Node.Attributes;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Helpers;

namespace RenriLia.Zwave.Commands.Application;

[Serializable]
[NodeInfo(Icon = "DeviceInteger.svg", DisplayName = "Window Covering", Info = "Window Covering Command Class.", PreventDelete = true)]
public class WindowCovering : CommandClassValue
{
    #region Enums

    private enum WindowCoveringCmd
    {
        SupportedGet = 0x01,
        SupportedReport = 0x02
    }

    #endregion

    #region Constructors

    public WindowCovering()
    {
    }

    public WindowCovering(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion

    #region Properties

    [NodeFunction(Hidden = true)]
    public override void Get()
    {
    }

    public override byte CommandClassId => 0x6A;

    #endregion

    #region Override Methods

    protected override void OnInit()
    {
        base.OnInit();
        ShowPollingSettings = false;
    }

    public override void ConfigureCommandClass()
    {
        GetCommand(WindowCoveringCmd.SupportedGet, WindowCoveringCmd.SupportedReport, OnSupportedReport, null);
    }

    private bool OnSupportedReport(byte[] data)
    {
        /*
         * SupportedMask1      = [bit8 bit7 bit6 bit5 bit4 bit3 bit2 bit1] 1st Byte
         * SupportedMask2      = [bit8 bit7 bit6 bit5 bit4 bit3 bit2 bit1] 2nd Byte
         * SupportedMask3      = [bit8 bit7 bit6 bit5 bit4 bit3 bit2 bit1] 3rd Byte and so on...

         * Window Covering Parameter values supported by the node are bit addressed in a mask of 1 byte or more.
         */

        var reportsToFollow = data[1];
        // Everything after the report count is the supported-parameter bitmask, which may span one
        // byte or more.
        var supportParam = data.Skip(2).ToArray();

        var parameters = GetSupportedParameters(supportParam);

        // Existing children are copied to a list before removal so the host collection is not
        // changed while it is being enumerated; each report rebuilds the parameter set from
        // scratch.
        var children = Host.GetChildren().ToList();
        foreach (var child in children) Host.RemoveChild(child);

        foreach (var par in parameters)
        {
            var node = CommandClassHelper.CreateValueNode(10, null);
            node.Slave = true;

            if (node is WindowCoveringChild child)
            {
                // The bit index maps directly onto ParameterIDs, so the enum order must match the
                // bit positions.
                var item = (WindowCoveringChild.ParameterIDs)par;
                child.ParameterID = item;
                child.Version = Version;

                var id = EnumHelper.GetEnumDescription(item);

                Host.AddSubnode(id, node);
            }
        }

        SetConfigured();
        return true;
    }

    /// <summary>
    /// Returns the set bit indexes in ascending order, e.g. bytes { 0x05, 0x01 } give 0, 2 and 8.
    /// An empty array gives an empty list.
    /// </summary>
    private List<int> GetSupportedParameters(byte[] supportedParamBytes)
    {
        var retMask = new List<int>();

        for (var x = 0; x < supportedParamBytes.Length; x++)
        {
            var paramByte = supportedParamBytes[x];
            for (var i = 0; i < 8; i++)
                if ((paramByte & (1 << i)) != 0)
                    retMask.Add(i + (x * 8));
        }

        return retMask;
    }

    public override void OnStatusReceived(byte[] data)
    {
    }

    #endregion
}
