/*
 * Base for settings objects that keep their values in a lazily created StateBag and take part in
 * ASP.NET view state through IStateManager, so an owning control can track, save and reload them
 * together with its own state. The explicit interface members forward to overridable protected
 * versions.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace Obout.Ajax.UI
{
    [Serializable]
    public class ControlSettings : IStateManager
    {
        /// <summary>
        /// Left out of binary serialization; after deserialization the ViewState property creates a
        /// new, empty bag on first use.
        /// </summary>
        [NonSerialized]
        private StateBag _viewState;

        private bool _isTrackingViewState;

        #region Protected Properties
        /// <summary>
        /// A bag created after tracking has begun starts tracking at once, so values set later are
        /// marked dirty and get saved.
        /// </summary>
        protected virtual StateBag ViewState
        {
            get
            {
                if (this._viewState == null)
                {
                    this._viewState = new StateBag();
                    if (this.IsTrackingViewState)
                    {
                        ((IStateManager)this._viewState).TrackViewState();
                    }
                }
                return this._viewState;
            }
        }

        protected virtual bool IsTrackingViewState
        {
            get { return this._isTrackingViewState; }
        }
        #endregion

        #region IStateManager Members

        bool IStateManager.IsTrackingViewState
        {
            get { return IsTrackingViewState; }
        }

        /// <summary>
        /// The flag is set first so that a bag created later also tracks; a bag that already exists
        /// is told to track now.
        /// </summary>
        protected virtual void TrackViewState()
        {
            this._isTrackingViewState = true;
            if (this._viewState != null)
            {
                ((IStateManager)this.ViewState).TrackViewState();
            }
        }

        void IStateManager.TrackViewState()
        {
            TrackViewState();
        }

        /// <summary>
        /// Returns null when ViewState was never touched, so an unused settings object adds nothing
        /// to the page's state.
        /// </summary>
        protected virtual object SaveViewState()
        {
            if (this._viewState != null)
            {
                return ((IStateManager)this.ViewState).SaveViewState();
            }
            return null;
        }

        object IStateManager.SaveViewState()
        {
            return SaveViewState();
        }

        /// <summary>
        /// A null saved state is skipped, so no bag is created for it.
        /// </summary>
        protected virtual void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                ((IStateManager)this.ViewState).LoadViewState(savedState);
            }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            LoadViewState(savedState);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// A missing key and a stored null both give nullValue; any other stored value is cast to
        /// T, which throws if its type differs.
        /// </summary>
        protected T GetPropertyValue<T>(string propertyName, T nullValue)
        {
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
        #endregion
    }
}
