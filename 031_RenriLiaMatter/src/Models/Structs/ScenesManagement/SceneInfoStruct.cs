#region

using System;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

#endregion

namespace RenriLia.Matter.Models.Structs.ScenesManagement;

/// <summary>
///     Struct representing a description of a scene in the Scenes Management Cluster
/// </summary>
[Serializable]
public class SceneInfoStruct : StructBase
{
    private byte _sceneCount;
    private byte _currentScene;
    private ushort _currentGroup;
    private bool _sceneValid;
    private byte _remainingCapacity;

    /// <summary>
    ///     Creates a new instance of the SceneInfoStruct with the values of the provided JObject
    /// </summary>
    /// <param name="jObject"> The JObject containing the values </param>
    public SceneInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    /// <summary>
    ///     Creates a new instance of the SceneInfoStruct
    /// </summary>
    public SceneInfoStruct() { }

    /// <summary>
    ///     Custom deserialization constructor for a <see cref="SceneInfoStruct" />
    /// </summary>
    /// <param name="info"> The serialization info containing the serialized object data </param>
    /// <param name="ctxt"> The streaming context </param>
    public SceneInfoStruct(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt) { }

    /// <inheritdoc />
    protected override string Summary => $"Scene {CurrentScene} / group {CurrentGroup}";

    /// <summary>
    ///     The number of scenes in use on the server. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Scene Count", ReadOnly = true)]
    public byte SceneCount
    {
        get => _sceneCount;
        set
        {
            _sceneCount = value;
            // SceneCount is not in Summary, so only this property is raised.
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The identifier of the current scene. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Current Scene", ReadOnly = true)]
    public byte CurrentScene
    {
        get => _currentScene;
        set
        {
            _currentScene = value;
            OnPropertyChanged(nameof(Summary));
            // CurrentScene and CurrentGroup both feed Summary, so each setter also raises Summary.
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The identifier of the group of scenes. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Current Group", ReadOnly = true)]
    public ushort CurrentGroup
    {
        get => _currentGroup;
        set
        {
            _currentGroup = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     Indicates whether the state of the server corresponds to a valid scene. <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Scene Valid", ReadOnly = true)]
    public bool SceneValid
    {
        get => _sceneValid;
        set
        {
            _sceneValid = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    ///     The remaining capacity of the scene table, equal to the number of additional scenes that can be added to the table.
    ///     <i>Min: 0, Max: 0</i>
    /// </summary>
    [NodeSetting(DisplayName = "Remaining Capacity", ReadOnly = true)]
    public byte RemainingCapacity
    {
        get => _remainingCapacity;
        set
        {
            _remainingCapacity = value;
            OnPropertyChanged();
        }
    }

    /// <inheritdoc />
    protected override void SetAttribute(uint attributeId, object value)
    {
        switch (attributeId)
        {
            case (uint)AttributeId.SceneCount:
                // Byte fields throw above 255 and read null as 0.
                SceneCount = Convert.ToByte(value);
                break;
            case (uint)AttributeId.CurrentScene:
                CurrentScene = Convert.ToByte(value);
                break;
            case (uint)AttributeId.CurrentGroup:
                // Group ids are 16-bit; values over 65535 throw.
                CurrentGroup = Convert.ToUInt16(value);
                break;
            case (uint)AttributeId.SceneValid:
                // Convert.ToBoolean maps numbers by zero versus non-zero, accepts only
                // "True"/"False" text, and returns false for null.
                SceneValid = Convert.ToBoolean(value);
                break;
            case (uint)AttributeId.RemainingCapacity:
                RemainingCapacity = Convert.ToByte(value);
                break;
        }
    }

    /// <summary>
    /// The five ids must match the field tags of the scene info struct in the JSON.
    /// </summary>
    private enum AttributeId : uint
    {
        SceneCount = 0x0,
        CurrentScene = 0x1,
        CurrentGroup = 0x2,
        SceneValid = 0x3,
        RemainingCapacity = 0x4
    }
}
