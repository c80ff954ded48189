using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.AccessControl;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.AccessControl;

// ·Structs·

// [[struct-accesscontrolentrystruct]]
// Data type: <<struct-accesscontrolentrystruct,AccessControlEntryStruct>>::
// +
// --
// * [[struct-accesscontrolentrystruct-privilege]]`<<struct-accesscontrolentrystruct-privilege,privilege>>`
// +
// * *Type*: <<enum-accesscontrolentryprivilegeenum,AccessControlEntryPrivilegeEnum>>
// * *Constraints*: desc
// * *Quality*: X 
// +


// * [[struct-accesscontrolentrystruct-authmode]]`<<struct-accesscontrolentrystruct-authmode,AuthMode>>`
// +
// * *Type*: <<enum-accesscontrolentryauthmodeenum,AccessControlEntryAuthModeEnum>>
// * *Constraints*: desc
// * *Quality*: X 
// +


// * [[struct-accesscontrolentrystruct-subjects]]`<<struct-accesscontrolentrystruct-subjects,Subjects>>`
// +
// * *Type*: list of node-id
// * *Constraints*: min 1, max 4
// * *Quality*: X NA

// * [[struct-accesscontrolentrystruct-targets]]`<<struct-accesscontrolentrystruct-targets,Targets>>`
// +
// * *Type*: list of <<struct-accesscontroltargetstruct,AccessControlTargetStruct>>
// * *Constraints*: min 1, max 3
// * *Quality*: X NA

//--

//== Access Control Entries

// Access Control Entries specify access privileges for Matter Nodes to perform actions against Target entities within the Node. 
// A Matter Node can access the data held in Access Control Entries via the configuration clusters <<[ACL]>> is described in 
// the <<clusters.adoc#cluster-defs-accesscontrol,Access Control Cluster>>.

// [NOTE]
// .ACL Entry Best Practices
// ====
// To extend an ACL Entry, the Subjects or Targets MUST continue to conform to any applicable restrictions on the respective list 
// (i.e, the union of the ACL Entry and its corresponding entry in the Extension MUST meet the constraints stated for 
// the respective list). If a Targets list is extended to exceed the max of 3 per fabric, all the [ACL] Entries involved are 
// unavailable (not accessible) (as per the general rule above). 

// Matter Administrators SHOULD remove the Targets and Subjects (if applicable) from the [ACL] Entry and have the Target entities
// to now sit in the corresponding [ACL_Ext].TargetsList.
// ====

/// <summary>
/// Access Control Entries specify access privileges for Matter Nodes to perform actions against 
/// Target entities within the Node. A Matter Node can access the data held in Access Control 
/// Entries via the configuration clusters is described in the Access Control Cluster.
/// </summary>
[Serializable]
public class AccessControlEntryStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// Numbering starts at 1 because ID 0 is not mapped and falls through to the default case.
    /// </summary>
    private enum AttributeId : int
    {
        // FabricIndex = 0, Not used
        Privilege = 1,
        AuthMode = 2,
        Subjects = 3,
        Targets = 4,
    }

    #endregion Attribute IDs

    #region Constructors

    public AccessControlEntryStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public AccessControlEntryStruct()
    {
    }

    public AccessControlEntryStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Example: "Administer / CASE"-style text built from the two enum names; both setters raise
    /// Summary.
    /// </summary>
    protected override string Summary => $"{Privilege} / {AuthMode}";

    #region Attributes

    // 1 Privilege md privilege AccessControlEntryPrivilegeEnum desc desc X

    private AccessControlEntryPrivilegeEnum privilege;
    /// <summary>
    /// JSON names are set for Newtonsoft serialization, separate from the numeric IDs used when
    /// parsing.
    /// </summary>
    [JsonProperty("privilege")]
    [NodeSetting(DisplayName = "Privilege", ReadOnly = true)]
    public AccessControlEntryPrivilegeEnum Privilege
    {
        get => privilege;
        set
        {
            privilege = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Privilege));
        }
    }

    // 2 AuthMode md authMode AccessControlEntryAuthModeEnum desc desc X

    private AccessControlEntryAuthModeEnum authMode;
    [JsonProperty("authMode")]
    [NodeSetting(DisplayName = "Authorization Mode", ReadOnly = true)]
    public AccessControlEntryAuthModeEnum AuthMode
    {
        get => authMode;
        set
        {
            authMode = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(AuthMode));
        }
    }

    // 3 Subjects md subjects list of node-id min 1, max 4 [3-4].LENGTH NA X

    private List<ulong> subjects = new List<ulong>();
    /// <summary>
    /// Starts as an empty list so SetAttribute can append without a null check.
    /// </summary>
    [JsonProperty("subjects")]
    [NodeSetting(DisplayName = "Subjects", ReadOnly = true)]
    public List<ulong> Subjects
    {
        get => subjects;
        set
        {
            subjects = value;
            OnPropertyChanged(nameof(Subjects));
        }
    }

    // 4 Targets md targets list of <<AccessControlTargetStruct,AccessControlTargetStruct>> min 1, max 3 [4-4].LENGTH NA X

    private List<AccessControlTargetStruct> targets = new ();
    [JsonProperty("targets")]
    [NodeSetting(DisplayName = "Targets")]
    public List<AccessControlTargetStruct> Targets
    {
        get => targets;
        set
        {
            targets = value;
            OnPropertyChanged(nameof(Targets));
        }
    }

    #endregion Attributes

    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Privilege:
                Privilege = (AccessControlEntryPrivilegeEnum)Convert.ToByte(value);
                break;

            case AttributeId.AuthMode:
                AuthMode = (AccessControlEntryAuthModeEnum)Convert.ToByte(value);
                break;

            case AttributeId.Subjects:
                // A null value counts as an empty array; each element is converted explicitly to
                // ulong.
                foreach (ulong subject in (JArray?)value ?? new JArray())
                {
                    ulong _subject = subject;
                    // Appends rather than replaces, so repeated parsing adds duplicate subjects
                    // and raises no notification.
                    Subjects.Add(_subject);
                }

                break;

            case AttributeId.Targets:
                // Each element must be a JObject or the foreach cast throws; each becomes its own
                // target struct.
                foreach (JObject jObject in (JArray?)value ?? new JArray())
                {
                    var entryTarget = new AccessControlTargetStruct(jObject);
                    Targets.Add(entryTarget);
                }
                break;

            default:
                break;
        }
    }

    #endregion Methods

    /// <summary>
    /// Copies the targets into new message objects, but Subjects is passed as the same list
    /// instance, so later changes to either side show in both.
    /// </summary>
    public AccessControlEntryObject ToAccessControlEntryObject()
    {
        var targets = new List<AccessControlTargetStructObject>();
        targets.AddRange(this.Targets.Select(existingEntyTarget => new AccessControlTargetStructObject()
        {
            Endpoint = existingEntyTarget.Endpoint,
            Cluster = existingEntyTarget.Cluster,
            DeviceType = existingEntyTarget.DeviceType
        }));

        return new AccessControlEntryObject()
        {
            Privilege = (byte)this.Privilege,
            AuthMode = (byte)this.AuthMode,
            Subjects = this.Subjects,
            Targets = targets
        };
    }
}
