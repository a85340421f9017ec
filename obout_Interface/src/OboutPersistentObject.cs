/*
 * Gives an object that is not a control the same view-state life cycle as ASP.NET controls,
 * implementing IStateManager over a StateBag created only on first use. The explicit interface
 * members forward to protected virtual methods, so subclasses can extend saving and loading.
 * Tracking can begin before or after the bag exists, and either way the bag ends up tracking.
 */
using System;
using System.Web.UI;

namespace Obout.Interface
{
    public class OboutPersistentObject : IStateManager
    {
        #region Private members

        private StateBag _viewState;
        private bool _isTrackingViewState;

        #endregion

        #region Protected members

        protected virtual StateBag ViewState
        {
            get
            {
                if (_viewState == null)
                {
                    _viewState = new StateBag();
                    // A bag created after tracking began must track at once, or values set now
                    // would not be marked dirty and would be dropped on save.
                    if (IsTrackingViewState)
                        ((IStateManager)_viewState).TrackViewState();
                }
                return _viewState;
            }
        }

        protected virtual bool IsTrackingViewState
        {
            get
            {
                return _isTrackingViewState;
            }
        }

        #endregion

        #region IStateManager Members (explicit implementation)

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return IsTrackingViewState;
            }
        }

        protected virtual void TrackViewState()
        {
            _isTrackingViewState = true;

            if (_viewState != null)
            {
                ((IStateManager)ViewState).TrackViewState();
            }
        }

        void IStateManager.TrackViewState()
        {
            TrackViewState();
        }

        protected virtual object SaveViewState()
        {
            // An object whose bag was never touched saves null and adds nothing to the saved
            // state.
            if (_viewState != null)
                return ((IStateManager)ViewState).SaveViewState();
            return null;
        }

        Object IStateManager.SaveViewState()
        {
            return SaveViewState();
        }

        protected virtual void LoadViewState(object savedState)
        {
            // Null saved state returns early, so no empty bag is created.
            if (savedState != null)
            {
                ((IStateManager)ViewState).LoadViewState(savedState);
            }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            LoadViewState(savedState);
        }

        #endregion
    }
}
