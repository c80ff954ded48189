/*
 * Builds UI controls for a node host and groups them into frames. GetNodeControls starts from the
 * node type's available controls and adds each value and function control whose attribute filter
 * matches the node's current settings (MatchesFilter). GetControl creates each control by
 * reflection from its type name. It then fills in object, value, function, multi-object and link
 * references according to the interfaces the control implements, and runs Init unless asked not
 * to. The two GetForm overloads feed GetNodeControls' result through GetControl. One sends values
 * to the frame body and functions to a bottom menu; the other places only the listed members, in
 * the caller's order.
 */
using System;
using System.Collections.Generic;
using BOSCommon;
using BOSCommon.Drawing;
using BOSCommon.NameSpace;
using BOSCommon.Node.Common;
using BOSCommon.Node.Interfaces;
using BOSCommon.Node.Object;
using BOSCommon.Object.Namespace;
using BOSCommon.Interfaces;
using BOSCommon.References;
using TelvaZo.Common;
using TelvaZo.Controls;
using TelvaZo.References;
using System.Linq;
using System.Reflection;
using BOSCommon.Node.Attributes;

namespace TelvaZo.Helpers
{
    /// <summary>
    /// Plain holder for a control's ID and its rectangle in integer coordinates; nothing here
    /// checks the ranges.
    /// </summary>
    public class ControlBounds
    {
        public string ID { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public static class ControlBuilder
    {
        /// <summary>
        /// Returns a TextValue placeholder when host is null or no value control of the node type
        /// has the given ValueName. Otherwise the first match is built against the host's own path
        /// and name with MemberName captions.
        /// </summary>
        public static ControlBase GetValueControl(NodeHost host, string value, IThemePanel panel)
        {
            if (host == null)
            {
                return new TextValue();
            }

            foreach (var vals in host.NodeTypeInfo.GetValueControls())
            {
                if (vals.ValueName == value)
                {
                    return GetControl(host, vals, host.Path, host.Name, ControlTextEnum.MemberName, panel);
                }
            }

            return new TextValue();
        }

        /// <summary>
        /// addMainValue is not read here. Value and function controls with no matching NodeValues
        /// or NodeFunctions entry are kept without filtering; the others are kept only when
        /// MatchesFilter accepts them.
        /// </summary>
        public static List<ControlTypeInfo> GetNodeControls(NodeHost host, bool addMainValue)
        {
            var available = host.NodeTypeInfo.GetAvailableControls();

            foreach (var valueControl in host.NodeTypeInfo.GetValueControls())
            {
                var valueInfo = host.NodeTypeInfo.NodeValues.FirstOrDefault(x => x.Name == valueControl.ValueName);
                if (valueInfo == null || MatchesFilter(host, valueInfo.GetCustomAttribute<NodeValueAttribute>(true).FilterPropertyName, valueInfo.GetCustomAttribute<NodeValueAttribute>(true).FilterPropertyValue))
                {
                    available.Add(valueControl);
                }
            }

            foreach (var functionControl in host.NodeTypeInfo.GetFunctionControls())
            {
                var functionInfo = host.NodeTypeInfo.NodeFunctions.FirstOrDefault(x => x.Name == functionControl.FunctionName);
                if (functionInfo == null || MatchesFilter(host, functionInfo.GetCustomAttribute<NodeFunctionAttribute>(true).FilterPropertyName, functionInfo.GetCustomAttribute<NodeFunctionAttribute>(true).FilterPropertyValue))
                {
                    available.Add(functionControl);
                }
            }

            return available;
        }

        /// <summary>
        /// An empty filter name, a null filter value, or a missing or null setting all count as a
        /// match, so a control is hidden only when a setting exists and differs. Enums compare by
        /// integer value: a setting holding an enum member whose value is 2 matches a filter value
        /// of 2. Everything else compares by ToString text.
        /// </summary>
        private static bool MatchesFilter(NodeHost host, string filterPropertyName, object filterPropertyValue)
        {
            if (string.IsNullOrEmpty(filterPropertyName) || filterPropertyValue == null)
            {
                return true;
            }

            var settingValue = host.NodeObject.NodeSettings.FirstOrDefault(x => x.Name == filterPropertyName);
            if (settingValue?.Value == null)
            {
                return true;
            }

            if (settingValue.Value is Enum enumValue)
            {
                return Convert.ToInt32(enumValue) == Convert.ToInt32(filterPropertyValue);
            }

            return settingValue.Value.ToString() == filterPropertyValue.ToString();
        }

        /// <summary>
        /// The interface checks below are separate ifs, so a control implementing several
        /// interfaces gets every matching reference set. parent is cast to HostObject for Init, so
        /// it must be one unless noInit is true.
        /// </summary>
        public static ControlBase GetControl(NodeHost host, ControlTypeInfo nsi, string objectPath, string objectName, ControlTextEnum memberControlTextOption, IThemeControl parent, bool noInit = false)
        {
            // Create control instance
            var ctrl = (ControlBase)Reflector.CreateInstance(Type.GetType(nsi.Type));



            // The control is named after the type info's string form.
            ctrl.Name = nsi.ToString();

            ctrl.Host = host;

            // Set references
            var objectControl = ctrl as IObjectControl;
            if (objectControl != null)
            {
                var obj = new ThemeObjectReference
                {
                    ObjectName = objectPath
                };

                objectControl.CMObject = obj;
                objectControl.Text = objectName;
            }

            var valueControl = ctrl as IValueControl;
            if (valueControl != null)
            {
                // The target node is looked up by objectPath, not taken from host. The value's
                // data is pointed at that node, and its ValueType is copied from the node object's
                // own value data.
                var nodeHost = host.BuildingNode.GetNode(objectPath, true);
                var valueName = ((ValueControlTypeInfo)nsi).ValueName;
                var data = nodeHost.GetValueData(valueName);
                data.Host = nodeHost;
                data.ValueType = host.BuildingNode.GetNode(objectPath, true).NodeObject.GetValueData(valueName).ValueType;
                valueControl.ObjectValue.ReferencedHost = nodeHost;
                valueControl.ObjectValue.ObjectName = objectPath;
                valueControl.ObjectValue.PropertyName = valueName;
                valueControl.ObjectValue.ValueData = data;
                data.SetTemplateToControl(ctrl, true);


                // MemberName produces "[ValueName::Text]"; for example, value "Level" with text
                // "Dim" gives "[Level::Dim]". Any option not listed yields an empty caption.
                valueControl.Text = memberControlTextOption switch
                {
                    ControlTextEnum.ObjectName => objectName,
                    ControlTextEnum.MemberName => $"[{valueName}::{((ValueControlTypeInfo)nsi).Text}]",
                    ControlTextEnum.Empty => string.Empty,
                    _ => string.Empty,
                };
            }

            var functionControl = ctrl as IFunctionControl;
            if (functionControl != null)
            {
                var fn = new ThemeFunctionReference()
                {
                    ObjectName = objectPath,
                    FunctionName = ((FunctionControlTypeInfo)nsi).FunctionName
                };

                functionControl.ObjectFunction = fn;
                // Same caption scheme with the function's DisplayName, e.g. "[Toggle::Switch]".
                functionControl.Text = memberControlTextOption switch
                {
                    ControlTextEnum.ObjectName => objectName,
                    ControlTextEnum.MemberName => $"[{fn.FunctionName}::{((FunctionControlTypeInfo)nsi).DisplayName}]",
                    ControlTextEnum.Empty => string.Empty,
                    _ => string.Empty,
                };
                // Function controls that can show an image get the type info's Icon as their
                // image.
                if (functionControl is IValueDataImage)
                {
                    ((IValueDataImage)ctrl).Image = new ImageReference(((FunctionControlTypeInfo)nsi).Icon);
                }
            }

            var multipleObjectControl = ctrl as MultipleObjectControl;
            if (multipleObjectControl != null)
            {
                // The object list is replaced with a new list holding only the object at
                // objectPath.
                multipleObjectControl.CMObjects = new List<ThemeObjectReference>();
                var obj = new ThemeObjectReference
                {
                    ObjectName = objectPath
                };

                multipleObjectControl.CMObjects.Add(obj);
            }

            var linkControl = ctrl as ILinkControl;
            if (linkControl != null)
            {
                var panel = new ThemePanelReference
                {
                    ObjectName = objectPath
                };

                linkControl.TargetPanel = panel;
                linkControl.Text = objectName;

                // The link's image comes from the target node's "Image" setting. The control must
                // derive from ButtonBase and the setting must be an ImageReference, or the casts
                // throw.
                var nodeHost = host.BuildingNode.GetNode(objectPath, true);
                if (nodeHost != null)
                {
                    ((ButtonBase)ctrl).Image = (ImageReference)nodeHost.GetSetting("Image");
                }
            }

            // Initialize control
            if (!noInit)
            {
                // With noInit true, the control is returned without Init having run.
                ctrl.Init(host, (HostObject)parent);
            }

            return ctrl;
        }

        /// <summary>
        /// A null host yields an empty new frame. Otherwise the body is a vertical 5×1 grid with 5
        /// padding and roundness, and a 1×5 horizontal icon menu frame is attached at the bottom.
        /// </summary>
        public static Frame GetForm(NodeHost host, IThemePanel panel)
        {
            if (host == null)
            {
                return Frame.CreateNewFrame();
            }

            // Create frame
            var frame = Frame.CreateNewFrame();
            frame.Rows = 5;
            frame.Columns = 1;
            frame.Orientation = FrameOrientation.Vertical;
            frame.Padding = 5;
            frame.Roundness = 5;
            frame.Text = host.Name;
            frame.BackColor = new Color("Frame");

            frame.BottomMenu = true;
            frame.BottomMenuFrame = Frame.CreateNewFrame();
            frame.BottomMenuFrame.Style = FrameStyle.Automatic;
            frame.BottomMenuFrame.Rows = 1;
            frame.BottomMenuFrame.Iconic = true;
            frame.BottomMenuFrame.Columns = 5;
            frame.BottomMenuFrame.Orientation = FrameOrientation.Horizontal;
            frame.BottomMenuFrame.Padding = 0;

            // Value controls go into the frame body and function controls into the bottom menu.
            var list = GetNodeControls(host, false);

            foreach (var nsi in list)
            {
                if (nsi is ValueControlTypeInfo)
                {
                    var ctrl = GetControl(host, nsi, host.Path, host.Name, ControlTextEnum.MemberName, panel);
                    frame.Controls.Add(ctrl);
                }

                if (nsi is FunctionControlTypeInfo)
                {
                    var ctrl = GetControl(host, nsi, host.Path, host.Name, ControlTextEnum.MemberName, panel);
                    frame.BottomMenuFrame.Controls.Add(ctrl);
                }
            }

            // When there are no function controls, the bottom menu is turned off and the body
            // grows to 6 rows to use the freed space.
            if (frame.BottomMenuFrame.Controls.Count == 0)
            {
                frame.BottomMenu = false;
                frame.Rows = 6;
                frame.Columns = 1;
            }

            return frame;
        }

        /// <summary>
        /// Controls are added in the order of valuesAndFunctions, not the node's order. A name
        /// matching both a value and a function adds both, a repeated name adds repeated controls,
        /// and unknown names add nothing. No bottom menu is created here, so functions go into the
        /// body as well.
        /// </summary>
        public static Frame GetForm(NodeHost host, IThemePanel panel, List<string> valuesAndFunctions, int rows = 6, int columns = 1, FrameOrientation orientation = FrameOrientation.Vertical)
        {
            if (host == null)
            {
                return Frame.CreateNewFrame();
            }

            // Create frame
            var frame = Frame.CreateNewFrame();
            frame.Rows = rows;
            frame.Columns = columns;
            frame.Text = host.Name;
            frame.Orientation = orientation;
            frame.Style = FrameStyle.Automatic;
            frame.BackColor = new Color("Frame");

            var list = GetNodeControls(host, false);

            foreach (var item in valuesAndFunctions)
            {
                foreach (var nsi in list)
                {
                    if (nsi is ValueControlTypeInfo valueControl && valueControl.ValueName == item)
                    {
                        var ctrl = GetControl(host, nsi, host.Path, host.Name, ControlTextEnum.MemberName, panel);
                        frame.Controls.Add(ctrl);
                    }

                    if (nsi is FunctionControlTypeInfo functionControl && functionControl.FunctionName == item)
                    {
                        var ctrl = GetControl(host, nsi, host.Path, host.Name, ControlTextEnum.MemberName, panel);
                        frame.Controls.Add(ctrl);
                    }
                }
            }

            return frame;
        }
    }
}
