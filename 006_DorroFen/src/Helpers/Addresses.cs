/*
 * Holds a list of Person references that picks recipients, where an empty list means everyone and
 * MaxChecks then only changes the label. OnInit points each Person back at this list, so a Person
 * can later take itself out of it when its target goes away. HasUser and ToString both read the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Object.Attributes;
using BOSCommon.Node.Object;

namespace DorroFen.Helpers
{
    [Serializable]
    public class Addresses : HostObject
    {
        List<Person> mPersons;

        public Addresses() : base()
        {
            Persons = new();
        }

        public Addresses(int maxChecks) : base()
        {
            Persons = new();
            MaxChecks = maxChecks;
        }

        public Addresses(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public override string ToString()
        {
            if (Persons.Count > 0)
            {
                // Each name is followed by ", " and the trailing separator is trimmed, so Ann and
                // Bob give "Ann, Bob".
                return Persons.Aggregate("", (current, person) => current + $"{person}, ").TrimEnd(' ', ',');
            }

            return MaxChecks > 0 ? $"[First {MaxChecks}]" : "[Everyone]";
        }

        [SettingInfo]
        public List<Person> Persons 
        {
            get => mPersons;
            // Only reassigning the list raises the change notice; adding or removing entries in
            // place does not.
            set
            {
                mPersons = value;
                OnPropertyChanged("Persons");
            }
        }

        private int mMaxChecks;
        [SettingInfo(Hidden = true)]
        public int MaxChecks 
        {
            get => mMaxChecks;
            set
            {
                mMaxChecks = value;
                OnPropertyChanged("MaxChecks");
            }
        }

        protected override void OnInit()
        {
            base.OnInit();

            foreach (var person in Persons)
            {
                person.Addresses = this;
            }
        }

        public bool HasUser(string userPath)
        {
            if (Persons.Count > 0)
            {
                return Persons.FirstOrDefault(x => x.ObjectName == userPath) != null;
            }

            // An empty list matches any user path.
            return true;
        }
    }
}
