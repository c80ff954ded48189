/*
 * Serializable snapshot of state nodes, one ValueAndStateClass entry each; the list starts empty.
 */
using System;
using System.Collections.Generic;

namespace RenriLia.IRTrans.Common;

[Serializable]
public class DeviceStates
{
    public List<ValueAndStateClass> ValueAndStateList { get; set; }
    
    public DeviceStates()
    {
        ValueAndStateList = new List<ValueAndStateClass>();
    }
}
