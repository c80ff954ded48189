/*
 * Modal property-grid editor for a function's parameter list. It takes the first selected object
 * as a RunFunction, initialises its function reference against the grid's host, asks the
 * referenced host for that function's parameter types, and shows FunctionParametersEditor over the
 * list returned by GetObjectClone for the current value. Only on OK with a non-null context is
 * that list written through the property descriptor and returned; otherwise the incoming value is
 * returned.
 */
using NORSAVANCommon;
using NORSAVANCommon.Config.SettingsAdapters;
using NORSAVANCommon.Helpers;
using NORSAVANCommon.Node.Attributes;
using NORSAVANCommon.Node.Common;
using NORSAVANCommon.Node.Object;
using TelvaZo.Controls;
using TelvaZo.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TelvaZo.TypeEditors
{
    public class FunctionParametersTypeEditor : UITypeEditor
    {
        private IWindowsFormsEditorService mWfes;
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            NodeHost host = SettingsInfoGridAdapterHelpers.GetHostFromContext(context);
            List<object> parentlist = SettingsInfoGridAdapterHelpers.GetObjectsFromContext(context);

            if (provider != null)
            {
                mWfes = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            }

            if (mWfes != null)
            {
                // Only the first selected object is used; one that is not a RunFunction leaves the
                // value unchanged.
                RunFunction mainTU = parentlist[0] as RunFunction;
                if (mainTU != null)
                {
                    List<object> tempList = (List<object>)ByteArrayUtil.GetObjectClone(value);
                    // Init runs before ReferencedHost is read on the next line.
                    mainTU.ObjectFunction.Init(host, null);
                    // A null function or a reference with no host yields null here through the
                    // null-conditional chain, and then no dialog opens.
                    ParameterTypeInfo[] parameterInfo = mainTU.ObjectFunction?.ReferencedHost?.GetFunctionParameters(mainTU.ObjectFunction.FunctionName);
                    if (parameterInfo != null)
                    {
                        FunctionParametersEditor fpe = new FunctionParametersEditor(parameterInfo, tempList);
                        fpe.ShowDialog();
                        if (fpe.DialogResult == DialogResult.OK)
                        {
                            if (context != null)
                            {
                                // The change is announced with OnComponentChanging before SetValue
                                // stores the new list.
                                context.OnComponentChanging();
                                context.PropertyDescriptor?.SetValue(context.Instance, tempList);
                                value = tempList;
                            }
                        }
                    }
                }
            }
            return value;
        }
    }
}
