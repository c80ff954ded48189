/*
 * One state node's name, its current state index and the names of its possible states.
 */
using System;
using System.Collections.Generic;

namespace RenriLia.IRTrans.Common;

[Serializable]
public class ValueAndStateClass
{
    public string CommandName { get; set; }

    /// <summary>
    /// Boolean nodes use 0 for off and 1 for on.
    /// </summary>
    public int CurrentState { get; set; }

    public List<string> StateList { get; set; }
}
