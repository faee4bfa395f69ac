/*
 * Wraps Queue so that Enqueue, Dequeue, Clear and Count take one private lock, and Enqueue raises
 * AddEvent with the queued value after it is stored.
 */
using System;
using System.Collections.Generic;

namespace Velneto.RISr2.Lib.util
{
    public class CustomQueue<T> : Queue<T>
    {
        public delegate void AddEventHandler(AddEventArgs pAddEventArgs);
        public event AddEventHandler AddEvent;

        private readonly object lockObject = new object();

        public class AddEventArgs : EventArgs
        {
            public AddEventArgs(T value)
            {
                _value = value;
            }

            private T _value;

            public T Value
            {
                get { return _value; }
            }
        }

        public CustomQueue()
        {
        }

        public new void Enqueue(T value)
        {
            lock (lockObject)
            {
                base.Enqueue(value);

                // The event fires inside the lock, so other threads cannot enqueue or dequeue
                // until every handler has returned.
                if (AddEvent != null)
                    AddEvent(new AddEventArgs(value));
            }
        }

        public new T Dequeue()
        {
            lock (lockObject)
            {
                // As with Queue, dequeuing from an empty queue throws InvalidOperationException.
                return base.Dequeue();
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
