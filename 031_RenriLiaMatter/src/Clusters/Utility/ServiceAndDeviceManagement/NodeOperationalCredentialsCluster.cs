/*
 * Wraps a Matter node operational credentials cluster so that its commands can be sent and its
 * attributes read from JSON. Each command method builds a request model and hands it to
 * SendDeviceCommand under a command name. When that command succeeds, HandleSuccessResponse reads
 * the same name back from the original request to pick the response model for the result.
 * SetAttributeCore maps an incoming attribute id onto one of the properties, rebuilding lists from
 * JSON arrays. Every property setter raises OnPropertyChanged, so each attribute update produces a
 * change notification.
 */
using System;
using System.Collections.Generic;
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Log;
using BOSCommon.Log.Common;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Request;
using RenriLia.Matter.Models.Commands.NodeOperationalCredentials.Response;
using RenriLia.Matter.Models.Enums.NodeOperationalCredentials;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.NodeOperationalCredentials;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement;

[Serializable]
public class NodeOperationalCredentialsCluster : ClusterBase
{
    /// <summary>
    /// Members take implicit values 0 to 5 in declaration order, and SetAttributeCore casts the raw
    /// id straight to this enum, so for example id 1 selects Fabrics; reordering members changes
    /// the mapping, and ids above 5 reach the default branch and throw.
    /// </summary>
    private enum AttributeId
    {
        NOCs,
        Fabrics,
        SupportedFabrics,
        CommissionedFabrics,
        TrustedRootCertificates,
        CurrentFabricIndex
    }

    /// <summary>
    /// ToString of these members is sent as the command name and later compared against the string
    /// cases in HandleSuccessResponse, so a renamed member must be renamed there too;
    /// AddTrustedRootCertificate and SetVIDVerificationStatement are sent as literal names instead.
    /// </summary>
    private enum RespondableCommand
    {
        AttestationRequest,
        CertificateChainRequest,
        CSRRequest,
        AddNOC,
        UpdateNOC,
        UpdateFabricLabel,
        RemoveFabric,
        SignVIDVerificationRequest
    }

    private byte _supportedFabrics;
    private byte _commissionedFabrics;
    private byte _currentFabricIndex;
    /// <summary>
    /// The lists start empty, so the getters return an empty list rather than null until the first
    /// attribute update arrives.
    /// </summary>
    private List<NOCStruct> _nocs = new List<NOCStruct>();
    private List<FabricDescriptorStruct> _fabrics = new List<FabricDescriptorStruct>();
    private List<string> _trustedRootCertificates = new List<string>();

    public NodeOperationalCredentialsCluster(List<AttributeValueObject> attributeValueObjects)
        : base(ClusterId.NodeOperationalCredentials, "Operational Credentials", attributeValueObjects)
    {
    }

    public NodeOperationalCredentialsCluster()
    {
    }

    [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
    public override ushort BOSSupportedClusterRevision => 2;

    [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
    public override ClusterType ClusterType => ClusterType.Utility;

    [NodeSetting(DisplayName = "NOCs", ReadOnly = true)]
    public List<NOCStruct> NOCs
    {
        get => _nocs;
        set
        {
            _nocs = value;
            OnPropertyChanged("NOCs");
        }
    }

    [NodeSetting(DisplayName = "Fabrics", ReadOnly = true)]
    public List<FabricDescriptorStruct> Fabrics
    {
        get => _fabrics;
        set
        {
            _fabrics = value;
            OnPropertyChanged("Fabrics");
        }
    }

    [NodeSetting(DisplayName = "Supported Fabrics", ReadOnly = true)]
    public byte SupportedFabrics
    {
        get => _supportedFabrics;
        set
        {
            _supportedFabrics = value;
            OnPropertyChanged("SupportedFabrics");
        }
    }

    [NodeSetting(DisplayName = "Commissioned Fabrics", ReadOnly = true)]
    public byte CommissionedFabrics
    {
        get => _commissionedFabrics;
        set
        {
            _commissionedFabrics = value;
            OnPropertyChanged("CommissionedFabrics");
        }
    }

    [NodeSetting(DisplayName = "Trusted Root Certificates", ReadOnly = true)]
    public List<string> TrustedRootCertificates
    {
        get => _trustedRootCertificates;
        set
        {
            _trustedRootCertificates = value;
            OnPropertyChanged("TrustedRootCertificates");
        }
    }

    [NodeSetting(DisplayName = "Current Fabric Index", ReadOnly = true)]
    public byte CurrentFabricIndex
    {
        get => _currentFabricIndex;
        set
        {
            _currentFabricIndex = value;
            OnPropertyChanged("CurrentFabricIndex");
        }
    }

    [NodeFunction(DisplayName = "Attestation Request")]
    public void AttestationRequest(string attestationNonce)
    {
        AttestationRequestCommand value = new AttestationRequestCommand(attestationNonce);
        SendDeviceCommand(RespondableCommand.AttestationRequest.ToString(), value);
    }

    [NodeFunction(DisplayName = "Certificate Chain Request")]
    public void CertificateChainRequest(CertificateChainTypeEnum certificateType)
    {
        CertificateChainRequestCommand value = new CertificateChainRequestCommand(certificateType);
        SendDeviceCommand(RespondableCommand.CertificateChainRequest.ToString(), value);
    }

    [NodeFunction(DisplayName = "CSR Request")]
    public void CSRRequest(string csrNonce, bool isForUpdateNOC)
    {
        CSRRequestCommand value = new CSRRequestCommand(csrNonce, isForUpdateNOC);
        SendDeviceCommand(RespondableCommand.CSRRequest.ToString(), value);
    }

    [NodeFunction(DisplayName = "Add NOC")]
    public void AddNOC(string nocValue, string icacValue, string ipkValue, ulong caseAdminSubject, ushort adminVendorId)
    {
        AddNOCCommand value = new AddNOCCommand(nocValue, icacValue, ipkValue, caseAdminSubject, adminVendorId);
        SendDeviceCommand(RespondableCommand.AddNOC.ToString(), value);
    }

    [NodeFunction(DisplayName = "Update NOC")]
    public void UpdateNOC(string nocValue, string icacValue)
    {
        UpdateNOCCommand value = new UpdateNOCCommand(nocValue, icacValue);
        SendDeviceCommand(RespondableCommand.UpdateNOC.ToString(), value);
    }

    [NodeFunction(DisplayName = "Update Fabric Label")]
    public void UpdateFabricLabel(string label)
    {
        UpdateFabricLabelCommand value = new UpdateFabricLabelCommand(label);
        SendDeviceCommand(RespondableCommand.UpdateFabricLabel.ToString(), value);
    }

    [NodeFunction(DisplayName = "Remove Fabric")]
    public void RemoveFabric(byte fabricIndex)
    {
        RemoveFabricCommand value = new RemoveFabricCommand(fabricIndex);
        SendDeviceCommand(RespondableCommand.RemoveFabric.ToString(), value);
    }

    [NodeFunction(DisplayName = "Add Trusted Root Certificate")]
    public void AddTrustedRootCertificate(string rootCACertificate)
    {
        AddTrustedRootCertificateCommand value = new AddTrustedRootCertificateCommand(rootCACertificate);
        SendDeviceCommand("AddTrustedRootCertificate", value);
    }

    [NodeFunction(DisplayName = "Set VID Verification Statement")]
    public void SetVIDVerificationStatement(ushort? vendorId, string vidVerificationStatement, string vvsc)
    {
        SetVIDVerificationStatementCommand value = new SetVIDVerificationStatementCommand(vendorId, vidVerificationStatement, vvsc);
        SendDeviceCommand("SetVIDVerificationStatement", value);
    }

    [NodeFunction(DisplayName = "Sign VID Verification Request")]
    public void SignVIDVerificationRequest(byte fabricIndex, string clientChallenge)
    {
        SignVIDVerificationRequestCommand value = new SignVIDVerificationRequestCommand(fabricIndex, clientChallenge);
        SendDeviceCommand(RespondableCommand.SignVIDVerificationRequest.ToString(), value);
    }

    public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
    {
        // The name is read from the stored request rather than from the response, so it is the
        // same string that the send methods used.
        string argument = requestedCommand.GetArgument<string>("command_name");
        switch (argument)
        {
            case "AttestationRequest":
                successMessage.Result.To<AttestationResponseCommand>();
                break;
            case "CertificateChainRequest":
                successMessage.Result.To<CertificateChainResponseCommand>();
                break;
            case "CSRRequest":
                successMessage.Result.To<CSRResponseCommand>();
                break;
            // These four commands share one response model, so any of them converts the result to
            // NOCResponseCommand.
            case "AddNOC":
            case "UpdateNOC":
            case "UpdateFabricLabel":
            case "RemoveFabric":
                successMessage.Result.To<NOCResponseCommand>();
                break;
            case "SignVIDVerificationRequest":
                successMessage.Result.To<SignVIDVerificationResponseCommand>();
                break;
            // Both commands are accepted without converting the result, so their success does not
            // reach the default throw.
            case "AddTrustedRootCertificate":
            case "SetVIDVerificationStatement":
                break;
            default:
                // Any name not listed here, including a misspelled one, ends in this exception,
                // and the exception text carries the name.
                throw new MatterUnknownClusterSuccessResultException("No success handler for response to device command " + argument + ".");
        }
    }

    protected override void SetAttributeCore(uint attributeId, object value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.NOCs:
                // The setter raises its notification once, when the new empty list is assigned;
                // the Adds below go through the getter and raise none.
                NOCs = new List<NOCStruct>();
                // A null value is replaced by an empty array, so the list ends empty; a non-array
                // value fails the cast, and each element must be a JSON object.
                foreach (JToken item in (JArray)(value ?? new JArray()))
                {
                    NOCStruct noc = new NOCStruct((JObject)item);
                    NOCs.Add(noc);
                }
                break;
            case AttributeId.Fabrics:
                Fabrics = new List<FabricDescriptorStruct>();
                foreach (JToken fabricToken in (JArray)(value ?? new JArray()))
                {
                    FabricDescriptorStruct fabric = new FabricDescriptorStruct((JObject)fabricToken);
                    Fabrics.Add(fabric);
                }
                break;
            case AttributeId.SupportedFabrics:
                // Convert.ToByte turns null into 0 and throws OverflowException outside 0 to 255,
                // so 3 becomes 3 and 300 throws.
                SupportedFabrics = Convert.ToByte(value);
                break;
            case AttributeId.CommissionedFabrics:
                CommissionedFabrics = Convert.ToByte(value);
                break;
            case AttributeId.TrustedRootCertificates:
                TrustedRootCertificates = new List<string>();
                foreach (JToken certificateToken in (JArray)(value ?? new JArray()))
                {
                    // A JSON null element becomes an empty string, so [null, "abc"] yields "" and
                    // "abc"; a non-primitive element such as an object fails the JValue cast.
                    string item = ((JValue)certificateToken).Value<string>() ?? string.Empty;
                    TrustedRootCertificates.Add(item);
                }
                break;
            case AttributeId.CurrentFabricIndex:
                CurrentFabricIndex = Convert.ToByte(value);
                break;
            default:
                // Reached for any id that does not match a member of the enum, which is any id
                // above 5.
                throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
        }
    }
}
