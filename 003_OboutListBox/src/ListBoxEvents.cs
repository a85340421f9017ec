using System;
using System.Web.UI;
using Obout.Interface;

namespace Obout.ListBox
{
    /// <summary>
    /// Provides data for ItemCreated event
    /// </summary>
    public class ListBoxItemEventArgs : EventArgs
    {
        #region Private members

        private ListBoxItem _item;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ListBoxItemEventArgs class.
        /// </summary>
        public ListBoxItemEventArgs(ListBoxItem item)
            : base()
        {
            _item = item;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the ListBoxItem.
        /// </summary>
        public ListBoxItem Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Provides data for LoadingItems event: how many items the client holds and how many
    /// there are in all (sent by the client and returned to it as JSON).
    /// </summary>
    public class ListBoxLoadingItemsEventArgs : EventArgs
    {
        public int ItemsLoadedCount { get; set; }

        public int ItemsCount { get; set; }
    }

    public delegate void ListBoxItemCreatedEventHandler(object sender, ListBoxItemEventArgs e);

    public delegate void ListBoxItemDataBoundEventHandler(object sender, ListBoxItemEventArgs e);

    public delegate void ListBoxLoadingItemsEventHandler(object sender, ListBoxLoadingItemsEventArgs e);

    public delegate void ListBoxSelectedIndexChangedEventHandler(object sender, ListBoxItemEventArgs e);
}
