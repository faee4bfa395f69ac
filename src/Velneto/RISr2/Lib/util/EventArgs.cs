/*
 * Event argument carrying one value of type T, set at construction and exposed read-only.
 */
using System;

namespace Velneto.RISr2.Lib.util
{
    public class EventArgs<T> : EventArgs
    {
        private T m_value;
     
        public EventArgs(T value)
        {
            m_value = value;
        }

        public T Value
        {
            get { return m_value; }
        }
    }
}
