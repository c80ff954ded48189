/*
 * Serializable holder pairing an input's name with its MID and type, all set by the constructor.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using BOSCommon.Node.Attributes;

namespace RenriLia.Denon.Common;

[System.Serializable]
public class Input
{
    public Input(string name, string mid, string type)
    {
        Name = name;
        MID = mid;
        Type = type;

    }
    
    public string Name { get; set; }
    public string MID { get; set; }
    public string Type { get; set; }
    
}
