using System;

namespace Melvinor.AudioProcessing.Core
{
    /// <summary>
    /// Represents base abstract object for any
    /// data-level actions, i.e. sample buffers, other
    /// media converters, whatever. Used by ActionProcessor
    /// to transfer data between IO level and
    /// codec/format/filter level.
    /// </summary>
    public abstract class DataAction<T> : IAction
    {
        protected T data;

        /// <summary>
        /// Indicates the type this action will accept as input
        /// </summary>
        public  Type InputDataType
        {
            get { return typeof(T); }
        }

        /// <summary>
        /// Indicates the type this action will output
        /// </summary>
        public  Type OutputDataType
        {
            // Matches InputDataType because this action passes data through without conversion.
            get { return typeof(T); }
        }
        /// <summary>
        /// Gets an object contained by the action
        /// </summary>
        public virtual object Data
        {
            get { return data; }
            // A value of any other type throws InvalidCastException; null is stored as is when T
            // is an array.
            set { data = (T)value; }
        }
    }

    /// <summary>
    /// Represents base object for any action
    /// that transfers data contained in array of units (ex: samples)
    /// </summary>
    public abstract class ArrayDataAction<T> : DataAction<T[]>
    {

    }

    /// <summary>
    /// Applies signal filter to input sample array. Inherits array transfer it self.
    /// Represents base object for any filter (gain, highpass/lowpass, kill, dsp algorithm, etc)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class Filter<T> : ArrayDataAction<T>
    {
        /// <summary>
        /// Performs some operation with source so 
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public abstract T[] Perform(T[] data);

        /// <summary>
        /// Gets or sets an object contained by the action
        /// </summary>
        public override object Data
        {
            get { return data; }
            // Assigning runs the filter, so the stored array, and what Data later returns, is the
            // output of Perform rather than the value assigned. Every assignment filters again,
            // and a null array is handed to Perform as is.
            set { data = Perform((T[])value); }
        }
    }

}
