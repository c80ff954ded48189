/*
 * Records one characteristic's latest value, the UTC time it last changed, and the sessions that
 * have already been sent that value.
 */
using System;
using System.Collections.Generic;
using ZalraNor.HAP;

namespace ZalraNor.Driver.Common;

public class CharacteristicChangeData
{
    public DateTime ChangeTime { get; set; }

    public HAPCharacteristic Characteristic { get; set; }

    public List<HAPSessionData> ReceivedSessions { get; set; }

    public CharacteristicChangeData(HAPCharacteristic characteristics)
    {
        Characteristic = characteristics;
        ChangeTime = DateTime.UtcNow;
        ReceivedSessions = new();
    }
}
