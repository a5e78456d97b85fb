using System;

namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// Event arguments carrying one typed value.
    /// </summary>
    public class TypedEventArgs<T> : EventArgs
    {
        public TypedEventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; private set; }
    }

    /// <summary>
    /// Event arguments of an event raised with two typed values.
    /// </summary>
    public class TypedEventArgs<T1, T2> : EventArgs
    {
        public TypedEventArgs(T1 value1, T2 value2)
        {
            this.Value1 = value1;
            this.Value2 = value2;
        }

        public T1 Value1 { get; private set; }

        public T2 Value2 { get; private set; }
    }
}
