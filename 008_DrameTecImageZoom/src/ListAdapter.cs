/*
 * Serves a List<string> to paging code as an IDataSourceAdapter. A null list counts as zero items.
 */
using System.Collections.Generic;

namespace DrameTec.ImageZoom
{
    using System.Collections.Generic;

    internal class ListAdapter : IDataSourceAdapter
    {
        private readonly List<string> _view;

        internal ListAdapter(List<string> view)
        {
            _view = view;
        }

        public int TotalCount
        {
            get
            {
                return _view == null
                    ? 0
                    : _view.Count;
            }
        }

        /// <summary>
        /// start and end are 1-based and inclusive, and end is capped at TotalCount. With five
        /// items, start 3 and end 10 return items 3 to 5. start must be at least 1, because index i
        /// - 1 is read directly.
        /// </summary>
        public object GetPagedData(int start, int end)
        {
            List<string> returnValue = new List<string>();

            for (int i = start; i <= end && i <= TotalCount; i++)
            {
                string current = _view[i - 1];
                returnValue.Add(current);
            }

            return returnValue;
        }
    }
}
