/*
 * Holds the state of one paired session. The two encryption keys are fixed at construction, and
 * there is a message counter for each direction. It also keeps the characteristics the session
 * subscribed to for events, and timed write procedures keyed by pid with their expiry times. None
 * of the members take a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraNor.HAP;

namespace ZalraNor.Driver.Common;

public class HAPSessionData(byte[] accessoryToControllerKey, byte[] controllerToAccessoryKey)
{
    /// <summary>
    /// Subscription list for the event notification feature.
    /// </summary>
    public List<HAPCharacteristic> CharacteristicsEventSubscriptions { get; set; } = new List<HAPCharacteristic>();

    public Dictionary<UInt64, DateTime> TimedWriteProcedure { get; set; } = new Dictionary<UInt64, DateTime>();

    public byte[] AccessoryToControllerKey { get; } = accessoryToControllerKey;

    public byte[] ControllerToAccessoryKey { get; } = controllerToAccessoryKey;

    public uint ControllerToAccessoryCounter { get; set; } = 0;

    public uint AccessoryToControllerCounter { get; set; } = 0;

    public uint GetControllerToAccessoryCounter()
    {
        // The post-increment returns the current value before advancing it, so the first call
        // yields 0 and the next yields 1.
        return ControllerToAccessoryCounter++;
    }

    public uint GetAccessoryToControllerCounter()
    {
        return AccessoryToControllerCounter++;
    }

    public void AddCharacteristicSubscription(uint aid, uint iid)
    {
        // Subscriptions are kept unique per aid and iid, so adding the same pair twice leaves a
        // single entry.
        if (!CharacteristicsEventSubscriptions.Any(x => x.Aid == aid && x.Iid == iid))
        {
            CharacteristicsEventSubscriptions.Add(new HAPCharacteristic { Aid = aid, Iid = iid });
        }
    }

    public void RemoveCharacteristicSubscription(uint aid, uint iid)
    {
        HAPCharacteristic charConfig = CharacteristicsEventSubscriptions.SingleOrDefault(x => x.Aid == aid && x.Iid == iid);
        if (charConfig != null)
        {
            CharacteristicsEventSubscriptions.Remove(charConfig);
        }
    }

    public void AddOrUpdateTimedWrite(UInt64 pid, uint ttl)
    {
        // Expired procedures are removed only here, before a new one is stored.
        PurgeTimedWriteOperation();

        // The ttl is in milliseconds; for example, 5000 sets an expiry five seconds from now. An
        // existing pid has its expiry replaced, not extended.
        DateTime end = DateTime.UtcNow.AddMilliseconds(ttl);
        if (TimedWriteProcedure.ContainsKey(pid))
        {
            TimedWriteProcedure[pid] = end;
        }
        else
        {
            TimedWriteProcedure.Add(pid, end);
        }
    }

    public bool IsTimedWriteOperationValid(UInt64 pid)
    {
        // An unknown pid and an expired entry that has not yet been purged both return false.
        if (TimedWriteProcedure.TryGetValue(pid, out DateTime endTime))
        {
            if (endTime > DateTime.UtcNow)
            {
                return true;
            }
        }
        return false;
    }

    private void PurgeTimedWriteOperation()
    {
        List<KeyValuePair<UInt64, DateTime>> old = TimedWriteProcedure.Where(x => x.Value < DateTime.UtcNow).ToList();
        foreach (KeyValuePair<UInt64, DateTime> item in old)
        {
            TimedWriteProcedure.Remove(item.Key);
        }
    }
}
