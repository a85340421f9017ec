/*
 * Event data carrying a collection of popups and a cancel flag. AddToPopupHolder registers the
 * popups with a holder once and then marks the event as handled by setting Cancel.
 */
using System;
using System.Web.UI;
using System.Drawing.Design;
using System.Collections.ObjectModel;

namespace Obout.Ajax.UI.HTMLEditor
{
    /// <summary>
    /// Provides data for the PopupsAdded events.
    /// </summary>
    public class PopupsAddedEventArgs : EventArgs
    {
        private Collection<Popups.Popup> _popups;
        private bool _cancel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="popups">Popups collection to add to arguments</param>
        public PopupsAddedEventArgs(Collection<Popups.Popup> popups)
        {
            _popups = popups;
        }

        /// <summary>
        /// Gets a reference to a collection of popups.
        /// </summary>
        public Collection<Popups.Popup> Popups { get { return _popups; } }

        /// <summary>
        /// Gets or sets flag to specify whether to cancel event.
        /// </summary>
        public bool Cancel { get { return _cancel; } set { _cancel = value; } }

        /// <summary>
        /// Adds the popups to the popup holder, if any, and cancels the event
        /// </summary>
        public void AddToPopupHolder(PopupHolder popupHolder, Control control)
        {
            // Nothing happens when the event is already cancelled, so a second call adds no popups
            // twice. Each popup is added to the holder and given a back-reference to it; with a
            // null holder no popup is added, but Cancel is still set.
            if (!this.Cancel)
            {
                if (popupHolder != null)
                {
                    foreach (Popups.Popup item in this.Popups)
                    {
                        popupHolder.AddPopup(item);
                        item.PopupHolder = popupHolder;
                    }
                }

                this.Cancel = true;
            }
        }

    }
}
