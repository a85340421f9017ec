/*
 * Adapter builder for List<string> sources.
 */
using System.Collections.Generic;

namespace DrameTec.ImageZoom
{
    public class ListAdapterBuilder : AdapterBuilder
    {
        private ListAdapter _adapter;

        /// <summary>
        /// Built lazily on first access. Source is read and cast then, so a null or
        /// non-List&lt;string&gt; source fails at that point, and later Source changes do not reach
        /// the cached adapter.
        /// </summary>
        private ListAdapter ViewAdapter
        {
            get
            {
                if (_adapter == null)
                {
                    List<string> source = (List<string>)Source;
                    _adapter = new ListAdapter(source);
                }

                return _adapter;
            }
        }

        public override IDataSourceAdapter Adapter
        {
            get { return ViewAdapter; }
        }
    }
}
