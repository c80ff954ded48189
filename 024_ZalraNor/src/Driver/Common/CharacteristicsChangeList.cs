/*
 * Buffers characteristic changes so that each session is sent every change once.
 * CharacteristicChanged stores or refreshes one entry per aid and iid pair. GetChanges gives a
 * session the entries it has not yet received. Both methods first drop entries older than the
 * purge time, and both work on the list only while holding a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalraNor.HAP;

namespace ZalraNor.Driver.Common;

public class  CharacteristicsChangeList(uint sendingEventDelayInMs)
{
    private readonly List<CharacteristicChangeData> mChangedCharacteristicsList = new List<CharacteristicChangeData>();
    /// <summary>
    /// Entries live for twice the event delay; for example, a delay of 500 ms purges entries older
    /// than 1000 ms.
    /// </summary>
    private readonly uint mPurgeTimeInMs = sendingEventDelayInMs * 2;

    /// <summary>
    /// Handles a characteristic change event.
    /// </summary>
    /// <param name="aid">The accessory id.</param>
    /// <param name="iid">The instance id of the characteristic.</param>
    /// <param name="value">The new value of the characteristic.</param>
    public void CharacteristicChanged(uint aid, uint iid, object value)
    {
        lock (mChangedCharacteristicsList)
        {
            PurgeChanges();

            // SingleOrDefault finds at most one match, because this method never adds a second
            // entry for the same aid and iid.
            CharacteristicChangeData charChangeData = mChangedCharacteristicsList.SingleOrDefault(x => x.Characteristic.Aid == aid && x.Characteristic.Iid == iid);
            if (charChangeData == null)
            {
                charChangeData = new CharacteristicChangeData(new HAPCharacteristic { Aid = aid, Iid = iid, Value = value });
                mChangedCharacteristicsList.Add(charChangeData);
            }
            else
            {
                charChangeData.Characteristic.Value = value;
                charChangeData.ChangeTime = DateTime.UtcNow;
                // Clearing the sessions makes the new value pending again for every session,
                // including those that already took the old value.
                charChangeData.ReceivedSessions.Clear();
            }
        }
    }

    public CharacteristicsList GetChanges(HAPSessionData session)
    {
        lock (mChangedCharacteristicsList)
        {
            PurgeChanges();

            IEnumerable<CharacteristicChangeData> changedCharList = mChangedCharacteristicsList.Where(x => !x.ReceivedSessions.Contains(session));
            CharacteristicsList charList = new CharacteristicsList();
            foreach (CharacteristicChangeData charChangeData in changedCharList)
            {
                if (session.CharacteristicsEventSubscriptions.Any(x => x.Aid == charChangeData.Characteristic.Aid && x.Iid == charChangeData.Characteristic.Iid))
                {
                    charList.Characteristics.Add(charChangeData.Characteristic);
                }

                // The entry is marked as received even when the session is not subscribed, so a
                // later subscription does not deliver this change.
                charChangeData.ReceivedSessions.Add(session);
            }
            return charList;
        }
    }

    private void PurgeChanges()
    {
        for (int index = mChangedCharacteristicsList.Count - 1; index >= 0; index--)
        {
            if ((DateTime.UtcNow - mChangedCharacteristicsList[index].ChangeTime).TotalMilliseconds > mPurgeTimeInMs)
            {
                mChangedCharacteristicsList.RemoveAt(index);
            }
        }
    }
}
