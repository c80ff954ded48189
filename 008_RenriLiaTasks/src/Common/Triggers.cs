/*
 * Holds a list of IfTrigger objects and, while running, forwards each one's Triggered event as a
 * single Triggered event of its own. Handlers are attached after the base start and removed after
 * the base stop. Enumeration goes through TriggersEnum, which walks a copy of the list taken when
 * enumeration starts.
 */
using BOSCommon.Interfaces;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.Object.Attributes;
using RenriLia.Tasks.TaskTriggers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Tasks.Common
{
    [Serializable]
    public class Triggers : HostObject, IEnumerable
    {
        public delegate void TriggerTriggeredDelegate();
        public event TriggerTriggeredDelegate Triggered;

        private List<IfTrigger> triggerList;

        public Triggers()
            : base()
        {
            // Only the parameterless constructor creates the list; the serialization constructor
            // leaves TriggerList to the base.
            TriggerList = new List<IfTrigger>();
        }

        public Triggers(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        [SettingInfo(OldSerName = "mTriggers")]
        public List<IfTrigger> TriggerList
        {
            get => triggerList;
            set
            {
                triggerList = value;
                OnPropertyChanged("TriggerList");
            }
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Only triggers in the list at start are subscribed; a trigger added later does not
            // forward until the next start.
            foreach (IfTrigger trigger in TriggerList)
            {
                trigger.Triggered += OnTriggered;
            }
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            foreach (IfTrigger trigger in TriggerList)
            {
                trigger.Triggered -= OnTriggered;
            }
        }

        private void OnTriggered()
        {
            // Each inner trigger fires the same outer event. Nothing happens when no one has
            // subscribed.
            Triggered?.Invoke();
        }

        public IEnumerator GetEnumerator()
        {
            return (IEnumerator)new TriggersEnum(TriggerList);
        }
    }

    public class TriggersEnum : IEnumerator
    {
        private readonly List<IfTrigger> mTriggers;
        /// <summary>
        /// -1 puts the enumerator before the first element until MoveNext is called.
        /// </summary>
        int mPosition = -1;

        public TriggersEnum(List<IfTrigger> triggers)
        {
            // Copying means adding to or removing from TriggerList during a foreach doesn't affect
            // the walk in progress.
            mTriggers = new List<IfTrigger>(triggers);
        }

        public object Current
        {
            get
            {
                try
                {
                    return mTriggers[mPosition];
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // Reading Current before the first MoveNext or after the end raises
                    // InvalidOperationException instead of the list's index error.
                    throw new InvalidOperationException(ex.Message);
                }
            }
        }

        public void Reset()
        {
            mPosition = -1;
        }

        public bool MoveNext()
        {
            // With two triggers, the first three calls move to positions 0, 1 and 2 and return
            // true, true, false.
            return ++mPosition < mTriggers.Count;
        }
    }
}
