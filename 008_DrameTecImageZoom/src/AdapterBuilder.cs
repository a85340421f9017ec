/*
 * Base for builders that wrap a data source object and expose an IDataSourceAdapter over it;
 * Source throws NullReferenceException on a null value, both when read and when assigned.
 */
namespace DrameTec.ImageZoom
{
    using System;
    using Obout;

    public abstract class AdapterBuilder 
    {
        private object _source;

        public abstract IDataSourceAdapter Adapter { get; }

        private void CheckForNull()
        {
            if (_source == null)
                throw new NullReferenceException("You must provide a valid source");
        }

        public virtual object Source 
        {
            get
            {
                CheckForNull();                

                return _source;
            } 
            set
            {
                // The value is stored before the check, so assigning null clears the previous
                // source and then throws.
                _source = value;

                CheckForNull();
            }
        }
    }
}
