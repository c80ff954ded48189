/*
 * Names one referenced host and tracks which Addresses list holds it. On init it copies the host's
 * name. When its target is removed, it clears the reference and takes itself out of that list,
 * which works only once Addresses.OnInit has set the back link.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.References.Common;

namespace DorroFen.Helpers
{
    [Serializable]
    public sealed class Person : ReferenceBase
    {
        string mName;

        public Person() : base()
        {
        }

        public Person(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        [SettingInfo]
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
                OnPropertyChanged("Name");
            }
        }

        Addresses mAddresses;
        public Addresses Addresses
        {
            get
            {
                return mAddresses;
            }
            set
            {
                mAddresses = value;
                OnPropertyChanged("Addresses");
            }
        }

        public override string ToString()
        {
            if (Empty)
            {
                return "[Empty]";
            }

            // No space is added, so an erroring Ann shows as "[Error]Ann".
            return Error ? "[Error]" + Name : Name;
        }

        protected override void OnInit()
        {
            base.OnInit();

            if (ReferencedHost != null)
            {
                Name = ReferencedHost.Name;
            }
        }

        public override void TargetRemoved()
        {
            ReferencedHost = null;
            if (Addresses != null)
            {
                // The removal edits the list in place, so no Persons change notice is raised.
                if (Addresses.Persons.Contains(this))
                {
                    Addresses.Persons.Remove(this);
                }
            }
        }
    }
}
