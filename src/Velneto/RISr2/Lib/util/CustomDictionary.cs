/*
 * Wraps Dictionary so that Add, Remove, Clear and Count run under one private lock, and Add raises
 * AddEvent with the new key and value after the entry is stored.
 */
using log4net;
using System;
using System.Collections.Generic;

namespace Velneto.RISr2.Lib.util
{
    public class CustomDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        private readonly object lockObject = new object();

        public delegate void AddEventHandler(AddEventArgs pAddEventArgs);

        public event AddEventHandler AddEvent;

        public class AddEventArgs : EventArgs
        {
            private TKey _key;
            private TValue _value;

            public TKey Key
            {
                get { return _key; }
            }

            public TValue Value
            {
                get { return _value; }
            }

            public AddEventArgs(TKey key, TValue value)
            {
                _key = key;
                _value = value;
            }
        }

        public CustomDictionary()
        {
        }

        /// <summary>
        /// These members are declared with new, so they hide the base members rather than override
        /// them; a call made through a Dictionary&lt;TKey, TValue&gt; reference gets neither the
        /// lock nor the event.
        /// </summary>
        public new void Add(TKey pKey, TValue pValue)
        {
            lock (lockObject)
            {
                base.Add(pKey, pValue);

                // Handlers run while the lock is held. A duplicate key makes base.Add throw before
                // the event is raised.
                if (AddEvent != null)
                    AddEvent(new AddEventArgs(pKey, pValue));
            }
        }

        public new void Remove(TKey pKey)
        {
            lock (lockObject)
            {
                base.Remove(pKey);
            }
        }

        public new void Clear()
        {
            lock (lockObject)
            {
                base.Clear();
            }
        }

        public new int Count
        {
            get
            {
                lock (lockObject)
                {
                    return base.Count;
                }
            }
        }
    }
}
