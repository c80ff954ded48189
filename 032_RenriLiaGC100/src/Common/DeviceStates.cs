/*
 * Serializable containers that IRDevice.GetStates fills and IRDevice.SetStates reads, one entry
 * per state node, keyed by node name.
 */
using System;
using System.Collections.Generic;


namespace RenriLia.GC100.Common
{
    [Serializable]
    public class DeviceStates
    {
        public DeviceStates()
        {
            ValueAndStateList = new List<ValueAndStateClass>();
        }

        #region Public Properties
        public List<ValueAndStateClass> ValueAndStateList { get; set; }
        #endregion 
    }

    [Serializable]
    public class ValueAndStateClass
    {
        public string CommandName { get; set; }
        /// <summary>
        /// Index into StateList; for boolean nodes 0 is "OFF" and 1 is "ON".
        /// </summary>
        public int CurrentState { get; set; }
        public List<string> StateList { get; set; }
    }
}
