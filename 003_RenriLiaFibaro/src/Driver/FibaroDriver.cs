/*
 * Builds the local node tree from the controller's device list and posts action commands to its
 * HTTP API. StartAsync fetches api/devices unless the device is reconnecting, and each element
 * goes through CreateDevice. Z-Wave parent devices become Node objects, possibly with a Battery
 * subnode. Child devices are turned into a value class by GenerateValueClass and attached under
 * the node matching their parentId. FindNode and FindValue look up existing nodes and values so
 * that refetching does not add them again, and the event driver also uses FindValue to route
 * updates.
 */
using BOSCommon.Drivers;
using BOSCommon.Node.Common;
using RenriLia.Fibaro.Common;
using RenriLia.Fibaro.Helpers;
using RenriLia.Fibaro.Properties;
using RenriLia.Fibaro.Values;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace RenriLia.Fibaro.Driver;

public class FibaroDriver(Fibaro fibaro) : BOSHttpClientJson(fibaro)
{
    /// <summary>
    /// The Fibaro device passed in supplies Url, Username and Password for BaseUri and Credentials,
    /// and its Nodes list is where CreateDevice adds and FindNode searches nodes.
    /// </summary>
    private readonly Fibaro mDevice = fibaro;

    public override NetworkCredential Credentials => new NetworkCredential(mDevice.Username, mDevice.Password);

    public override string BaseUri => mDevice.Url;

    #region Public methods

    public override async Task StartAsync()
    {
        await base.StartAsync();

        // On a reconnect the flag is cleared and the device list is not fetched, so existing nodes
        // stay as they are; the next start without the flag fetches it again.
        if (mDevice.Reconnecting)
        {
            mDevice.Reconnecting = false;
            return;
        }

        await GetDevicesAsync();
    }

    /// <summary>
    /// A null reply ends quietly and a reply that is not a JSON array is ignored. Parse errors are
    /// reported through DeviceException rather than thrown. Elements are handled in array order,
    /// and CreateDevice catches its own errors, so one bad element does not stop the rest. The
    /// order matters: a child whose parent node has not been created yet is skipped in this pass.
    /// </summary>
    public async Task GetDevicesAsync()
    {
        try
        {
            var result = await GetJsonAsync("api/devices");
            if (result == null) return;

            var json = JToken.Parse(result);

            if (json is JArray jArray)
            {
                foreach (var arrayElement in jArray)
                {
                    CreateDevice(arrayElement);
                }
            }
        }
        catch (Exception exception)
        {
            Device.DeviceException("GetDevices", exception);
        }
    }

    /// <summary>
    /// The command is appended directly after "api", so it must start with a slash:
    /// "/devices/7/action/turnOn" becomes "api/devices/7/action/turnOn". A null body is posted as
    /// an empty string.
    /// </summary>
    public async Task WriteAsync(string command, JObject jsonBody)
    {
        if (jsonBody != null)
        {
            await PostJsonAsync($"api{command}", jsonBody.ToString());
        }
        else
        {
            await PostJsonAsync($"api{command}", "");
        }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Handles one device-list element in one of two ways, chosen by its type string. Z-Wave parent
    /// devices are one case; child devices that carry a parentId and are not virtual_device are the
    /// other. Anything else is ignored.
    /// </summary>
    private void CreateDevice(JToken device)
    {
        try
        {
            var deviceId = device["id"].ToObject<int>();
            var deviceName = (device["name"]).ToString();
            var type = (device["type"]).ToString();

            // Handle zwave device
            if (type == "com.fibaro.zwaveDevice")
            {
                // Try to find battery level from this device
                var batteryBaseValue = device["properties"]["batteryLevel"];

                // Create or get zwave device
                var node = FindNode(deviceId);
                // A new parent gets the last dot segment of zwaveCompany, plus zwaveVersion and
                // deviceState, copied from its properties. An existing parent only has its battery
                // refreshed.
                if (node == null)
                {
                    var zwaveCompany = TableSplitter.GetLastSplitByDot(device["properties"]["zwaveCompany"]?.ToString());
                    var zwaveVersionValue = device["properties"]["zwaveVersion"]?.ToString();
                    var deviceState = device["properties"]["deviceState"]?.ToString();
                    var newNode = mDevice.AddNode(new Node { NodeId = deviceId, Name = deviceName, ZwaveCompany = zwaveCompany, ZwaveVersion = zwaveVersionValue, DeviceState = deviceState });
                    var addedNode = (Node)newNode.NodeObject;

                    // Device doesn't have battery value. Skipping
                    if (batteryBaseValue == null) return;

                    // Adding battery value support
                    var battery = (Battery)addedNode.AddSubnode(new Battery(), "Battery").NodeObject;
                    // The Battery subnode is added only when the node is first created, so a node
                    // created without batteryLevel gets no battery on later fetches.
                    battery.BaseType = "Battery";
                    battery.Type = "Battery";
                    battery.UpdateValue(batteryBaseValue);
                }
                else if (batteryBaseValue != null)
                {
                    // The battery is looked up as the value with Id 0 and no key filter; if none
                    // exists, nothing is updated.
                    FindValue(node, 0, -1)?.UpdateValue(batteryBaseValue);
                }
            }
            else if (!type.Equals("virtual_device") && (device["parentId"] != null))
            {
                // The child is attached to the node whose NodeId equals its parentId; if no such
                // node exists yet, the child is dropped for this pass.
                var parentDeviceId = device["parentId"].ToObject<int>();

                // Zwave device which isn't present on the device list [battery]
                var node = FindNode(parentDeviceId);
                if (node == null) return;

                // A child already under the node, matched by Id, is skipped, so repeated fetches
                // do not add it twice.
                if (FindValue(node, deviceId, -1) == null)
                {
                    var valueClass = GenerateValueClass(device);
                    // Base types that GenerateValueClass does not map yield null, and the child is
                    // skipped.
                    if (valueClass == null) return;

                    valueClass.Id = deviceId;

                    // The first child that reaches this point sets the node's DeviceType. It uses
                    // the child's base type, or its type when the base type is the generic
                    // "device" or "actor". For example, base type "actor" with type
                    // "com.fibaro.remoteController" gives "remoteController".
                    if ((node.DeviceType == null) || (node.DeviceType.Equals("")))
                    {
                        node.DeviceType = valueClass.BaseType;

                        if (valueClass.BaseType.Equals("device", StringComparison.OrdinalIgnoreCase) || valueClass.BaseType.Equals("actor", StringComparison.OrdinalIgnoreCase))
                        {
                            node.DeviceType = valueClass.Type;
                        }
                    }


                    // Remote nodes get one CentralController subnode per supported scene key
                    // instead of a single value. The check uses the node's DeviceType, which an
                    // earlier child may have set.
                    if (node.DeviceType.ToLower().Contains("remote") && valueClass is CentralController)
                    {
                        var centralSceneSupport = device["properties"]["centralSceneSupport"];
                        var supportedKeys = (JArray)JsonConvert.DeserializeObject(centralSceneSupport.ToString());

                        // Check if node already has some values
                        var valueClasses = node.GetValueClasses();
                        var valueCount = valueClasses.Count;

                        // Go throung all supported keys provided in the centralSceneSupport property

                        foreach (var supportedKey in centralSceneSupport)
                        {
                            var keyId = (int)supportedKey["keyId"];

                            // The scan starts at index 1 when the first value is the Battery. A
                            // key counts as present when any existing CentralController carries
                            // the same keyId.
                            var i = valueClasses.FirstOrDefault()?.TypeData.DisplayName.Equals("Battery") == true ? 1 : 0;
                            var alreadyExists = false;
                            for (; i < valueCount; i++)
                            {
                                if (valueClasses[i] is CentralController centralController && keyId == centralController.keyId)
                                {
                                    alreadyExists = true;
                                    break;
                                }
                            }

                            // Add subnode if desired id doesn't exist yet
                            if (!alreadyExists)
                            {
                                // A fresh value class is generated for each key because every key
                                // needs its own subnode object.
                                var valueClassToGenerate = GenerateValueClass(device);
                                if (valueClassToGenerate == null) continue;

                                valueClassToGenerate.Id = deviceId;
                                CentralController valueNodeValue;
                                // With more than one key, each subnode is named after the first
                                // dot segment of the device name plus the key id: "Remote.1" with
                                // key 3 gives "Remote.3". A single key keeps the device name.
                                if (supportedKeys != null && supportedKeys.Count > 1)
                                {
                                    var modifiedName = TableSplitter.GetFirstSplitByDot(deviceName) + "." + keyId.ToString();
                                    valueNodeValue = (CentralController)node.AddSubnode(valueClassToGenerate, modifiedName).NodeObject;
                                }
                                else
                                {
                                    valueNodeValue = (CentralController)node.AddSubnode(valueClassToGenerate, deviceName).NodeObject;
                                }

                                // FindValue matches scene events on keyId, so this assignment is
                                // what lets a key press reach this subnode.
                                valueNodeValue.keyId = keyId;
                                valueNodeValue.UpdateValue(device["properties"]["value"]);
                            }
                        }
                    }
                    else
                    {
                        //  Adding new sub node and updating it's value
                        ((ValueClass)node.AddSubnode(valueClass, deviceName).NodeObject).UpdateValue(device["properties"]["value"]);
                        mDevice.UpdateNodeList();
                    }
                }
            }
        }
        catch (Exception exception)
        {
            mDevice.DeviceException("Error creating device", exception);
        }
    }

    /// <summary>
    /// Maps the last dot segment of baseType, compared in lower case, to a value class. The type
    /// only chooses between two classes for binaryswitch/fgwp and for remotescenecontroller/actor.
    /// For example, base type "com.fibaro.binarySwitch" with type "com.fibaro.multilevelSwitch"
    /// gives a MultilevelSwitch, while the same base type with any other type gives a Switch.
    /// Unmapped base types return null. BaseType and Type are stored as last segments with their
    /// original casing.
    /// </summary>
    private ValueClass GenerateValueClass(JToken device)
    {
        ValueClass valueClass = null;
        var typeProperty = TableSplitter.GetLastSplitByDot(device["type"].ToString());
        var baseTypeProperty = TableSplitter.GetLastSplitByDot(device["baseType"].ToString());
        // pollingTimeSec and configured may be absent, in which case they are stored as null.
        var pollingTimeSecProperty = device["properties"]["pollingTimeSec"]?.ToString();
        var configuredProperty = device["properties"]["configured"]?.ToString();

        var type = typeProperty.ToLower();
        switch (baseTypeProperty.ToLower())
        {
            case "multilevelswitch":
                valueClass = new MultilevelSwitch();
                break;

            case "fgr":
                valueClass = new MultilevelSwitch();
                break;

            case "binaryswitch":
            case "fgwp":
                if (type == "multilevelswitch")
                    valueClass = new MultilevelSwitch();
                else
                    valueClass = new Switch();

                break;

            case "multilevelsensor":
            case "sensor":
                valueClass = new MultilevelSensor();
                break;

            case "setpoint":
                valueClass = new ThermostatSetpoint();
                break;

            case "lifedangersensor":
            case "securitysensor":
                valueClass = new BinarySensor();
                break;

            case "doorwindowsensor":
            case "motionsensor":
            case "codetector":
            case "smokesensor":
            case "fgms001":
                valueClass = new BinarySensor();
                break;

            case "colorcontroller":
                valueClass = new ColorSwitch();
                break;

            case "doorlock":
                valueClass = new DoorLock();
                break;

            case "remotescenecontroller":
            case "actor":
                if (type == "binaryswitch")
                    valueClass = new Switch();
                else
                    valueClass = new CentralController();
                break;

            case "floodsensor":
                valueClass = new Alarm();
                break;

            case "device":
                valueClass = new Hvac();
                break;

            case "baseshutter":
                valueClass = new Shutter();
                break;
        }

        if (valueClass == null) return null;
        valueClass.BaseType = baseTypeProperty;
        valueClass.Type = typeProperty;
        valueClass.PollingTimeSec = pollingTimeSecProperty;
        valueClass.Configured = configuredProperty;
        return valueClass;
    }

    private Node FindNode(int nodeId)
    {
        return mDevice.Nodes.FirstOrDefault(gc => gc.NodeId == nodeId);
    }

    /// <summary>
    /// Returns null when either id is null. With a keyId other than -1, it first looks for a
    /// CentralController matching both Id and keyId, skipping the Battery. If none matches, or if
    /// keyId is -1, it falls back to the first value of any kind with a matching Id. So a key-2
    /// event for device 12 finds the controller with Id 12 and keyId 2, and when no key matches it
    /// can return another value with Id 12.
    /// </summary>
    public static ValueClass FindValue(Node node, int? valueId, int? keyId = -1)
    {
        if (!keyId.HasValue || !valueId.HasValue)
            return null;
        if (keyId.GetValueOrDefault() != -1)
            foreach (var valueClass in node.GetValueClasses().ToArray())
            {
                if (valueClass.TypeData.DisplayName.Equals("Battery")) continue;

                if (!(valueClass is CentralController centralController)) continue;
                if (centralController.Id == valueId.GetValueOrDefault() & valueId.HasValue &&
                    centralController.keyId == keyId.GetValueOrDefault() & keyId.HasValue)
                    return centralController;
            }

        return node.GetValueClasses().FirstOrDefault(gc =>
        {
            var id = gc.Id;

            return id == valueId.GetValueOrDefault() & valueId.HasValue;
        });
    }
    #endregion

}
