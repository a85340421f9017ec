/*
 * Keeps a poll's answers across postbacks through the IStateManager contract. Each PollItem stores
 * all its properties in a StateBag that is created on first use. The collection saves one entry
 * per item in list order, and on load it recreates one item per saved slot. Tracking starts at the
 * collection and is passed to every item. Items added after tracking begins are marked dirty, so
 * their whole state is saved and not just later changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Obout.Ajax.UI.Poll
{
    /// <summary>
    /// A collection used to store PollItem objects.
    /// </summary>
    public class PollItemCollection : System.Collections.CollectionBase, IStateManager
    {
        /// <summary>
        /// Set by TrackViewState; decides whether items added later start tracking and are marked
        /// dirty.
        /// </summary>
        private bool isTrackingViewState;

        // Used to add an item to the collection
        public void Add(PollItem i)
        {

            List.Add(i);

            // Without SetDirty, values set on an item before Add, such as its Text, would not be
            // recorded, because the item's bag only records changes made while tracking.
            if (isTrackingViewState)
            {
                ((IStateManager)i).TrackViewState();
                i.SetDirty();
            }
        }

        // Used to remove an item from the collection using its index
        public void Remove(int i)
        {
            List.RemoveAt(i);
        }

        // Used to remove an item from the collection using a 
        // reference to a PollItem object.
        public void Remove(PollItem item)
        {
            List.Remove(item);
        }

        // Indexer allows the item to be retrieved using: 
        // MyAnswers[i]
        public PollItem this[int index]
        {
            get
            {
                return (PollItem)List[index];
            }
        }

        public void InsertItemAt(int index, PollItem item)
        {

            // An index at or past the end appends through Add; index 5 in a three-item collection
            // puts the item at position 3.
            if (index < List.Count)
            {
                List.Insert(index, item);
                if (isTrackingViewState)
                {
                    ((IStateManager)item).TrackViewState();
                    item.SetDirty();
                }
            }
            else
            {
                Add(item);
            }
        }

        protected bool IsTrackingViewState
        {
            get
            {
                return isTrackingViewState;
            }
        }

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return this.IsTrackingViewState;
            }
        }

        protected virtual void LoadViewState(Object state)
        {

            Object[] a = (Object[])state;

            if (a != null)
            {
                // One new item is appended per saved slot and then read back at this[i], so the
                // positions line up only when the collection starts empty; a null slot leaves its
                // item at default values.
                for (int i = 0; i < a.Length; i++)
                {
                    Add(new PollItem());

                    if (a[i] != null && this[i] != null)
                    {
                        ((IStateManager)this[i]).LoadViewState(a[i]);
                    }
                }
            }
        }

        void IStateManager.LoadViewState(Object state)
        {
            LoadViewState(state);
        }

        protected virtual object SaveViewState()
        {

            Object[] itemsArray = new Object[this.Count];
            bool itemDirty = false;

            // Slot positions are kept. With three items where only the second changed, the result
            // is [null, state, null]; when no item changed, null is returned and nothing is
            // stored.
            for (int i = 0; i < this.Count; i++)
            {
                itemsArray[i] = ((IStateManager)this[i]).SaveViewState();
                if (itemsArray[i] != null)
                {
                    itemDirty = true;
                }
            }

            if (!itemDirty)
            {
                return null;
            }
            else
            {
                return itemsArray;
            }
        }

        object IStateManager.SaveViewState()
        {
            return this.SaveViewState();
        }

        protected void TrackViewState()
        {

            // Items already in the list start tracking now; items added later are handled by Add
            // and InsertItemAt.
            isTrackingViewState = true;

            for (int i = 0; i < this.Count; i++)
            {
                ((IStateManager)this[i]).TrackViewState();
            }
        }

        void IStateManager.TrackViewState()
        {
            TrackViewState();
        }

        /// <summary>
        /// Forces every property of every item to be written into view state on the next save.
        /// </summary>
        internal void SetDirty()
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].SetDirty();
            }
        }
    }


    /// <summary>
    /// A class that holds properties and methods for a poll item.
    /// </summary>
    public class PollItem : IStateManager
    {
        /// <summary>
        /// Created only on first access through ViewState, so an item with no properties set saves
        /// nothing.
        /// </summary>
        private StateBag viewState;
        private bool isTrackingViewState;

        public PollItem()
        {
        }
        public PollItem(string text)
        {
            this.Text = text;
        }

        public PollItem(string text, string value)
        {
            this.Text = text;
            this.Value = value;
        }
        public PollItem(string text, string value, bool selected)
        {
            this.Text = text;
            this.Value = value;
            this.Selected = selected;
        }

        private StateBag ViewState
        {
            get
            {
                if (viewState == null)
                {
                    viewState = new StateBag();

                    // A bag created after tracking began starts tracking at once, so the first
                    // values written are recorded as changes.
                    if (isTrackingViewState)
                    {
                        ((IStateManager)viewState).TrackViewState();
                    }
                }

                return viewState;
            }
        }

        protected bool IsTrackingViewState
        {
            get
            {
                return isTrackingViewState;
            }
        }

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return this.IsTrackingViewState;
            }
        }

        protected virtual void LoadViewState(Object state)
        {

            // The state is the one-element array produced by SaveViewState; slot 0 holds the bag's
            // own state.
            Object[] s = (Object[])state;

            if (s != null && s[0] != null)
            {
                ((IStateManager)ViewState).LoadViewState(s[0]);
            }
        }

        void IStateManager.LoadViewState(Object state)
        {
            LoadViewState(state);
        }

        protected virtual object SaveViewState()
        {

            Object[] itemsArray = new object[1];

            if (viewState != null)
            {
                itemsArray[0] = ((IStateManager)viewState).SaveViewState();
            }

            // Null is returned when the bag was never created or has no recorded changes, which
            // the collection treats as an unchanged item.
            if (itemsArray[0] == null)
            {
                return null;
            }
            else
            {
                return itemsArray;
            }
        }

        object IStateManager.SaveViewState()
        {
            return this.SaveViewState();
        }

        protected void TrackViewState()
        {
            isTrackingViewState = true;

            // If the bag does not exist yet, the ViewState getter starts its tracking when it is
            // created.
            if (viewState != null)
            {
                ((IStateManager)viewState).TrackViewState();
            }
        }

        void IStateManager.TrackViewState()
        {
            TrackViewState();
        }

        internal void SetDirty()
        {
            ViewState.SetDirty(true);
        }

        protected T GetPropertyValue<T>(string propertyName, T nullValue)
        {
            // A missing key returns the fallback. A stored value is cast to T, so a property must
            // be read with the same type it was stored as.
            if (this.ViewState[propertyName] == null)
            {
                return nullValue;
            }
            return (T)this.ViewState[propertyName];
        }

        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            this.ViewState[propertyName] = value;
        }

        /// <summary>
        /// Chooses whether the Poll item will be pre-selected
        /// </summary>
        public bool Selected
        {
            get { return GetPropertyValue("Selected", false); }
            set { SetPropertyValue("Selected", value); }
        }


        /// <summary>
        /// The text of the item 
        /// </summary>
        public string Text
        {
            get { return GetPropertyValue("Text", String.Empty); }
            set { SetPropertyValue("Text", value); }
        }


        /// <summary>
        /// The value of the item 
        /// </summary>
        public string Value
        {
            // When Value was never set, it follows the current Text; an item with only Text "Yes"
            // reports Value "Yes".
            get { return GetPropertyValue("Value", this.Text); }
            set { SetPropertyValue("Value", value); }
        }

        public int Votes
        {
            get { return GetPropertyValue("Votes", 0); }
            set { SetPropertyValue("Votes", value); }
        }

        public double Percentage
        {
            get { return GetPropertyValue("Percentage", 0.00); }
            set { SetPropertyValue("Percentage", value); }
        }

        /// <summary>
        /// DataItem is a plain property outside the bag, so it is not saved in view state.
        /// </summary>
        public object DataItem
        {
            get;
            set;
        }

    }

}
