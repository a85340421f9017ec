using System.Collections.Generic;
using System.Web.UI;


namespace DrameTec.EasyMenu_Pro {
    /// <summary>
    /// Class which describes the types which can be used as data sources for a menu item.
    /// </summary>
    public class MenuItemCollectionData: List<MenuItemData>, IStateManager {
        private bool _marked;

        /// <summary>
        /// Represents the method for creating a new instance of MenuItemCollectionData;
        /// </summary>
        public MenuItemCollectionData() {
            _marked = false;
        }

        /// <summary>
        /// Gets a vallue indicating whether the data extension is tracking its viewstate or not.
        /// </summary>
        public bool IsTrackingViewState {
            get { return _marked; }
        }

        /// <summary>
        /// Loads the items collection data viewstate.
        /// </summary>
        /// <param name="state">The state.</param>
        public void LoadViewState(object state) {
            if (state != null) {
                Pair statePair = (Pair)state;
                Clear();

                // retrieve the values;
                Pair p1, p2;

                p1 = (Pair)statePair.First;
                p2 = (Pair)statePair.Second;

                string[] dataIdFields = (string[])p1.First;
                string[] dataTextFields = (string[])p1.Second;

                string[] dataUrlFields = (string[])p2.First;
                string[] dataParentIdFields = (string[])p2.Second;

                for (int i = 0; i < dataIdFields.Length; i++) {
                    this.Add(new MenuItemData(dataIdFields[i], dataTextFields[i], dataUrlFields[i], dataParentIdFields[i]));
                }
            }
        }

        /// <summary>
        /// Saves the items collection data viewstate.
        /// </summary>
        /// <returns></returns>
        public object SaveViewState() {
            int count = this.Count;
            object[] dataIdFields = new string[count];
            object[] dataTextFields = new string[count];
            object[] dataUrlFields = new string[count];
            object[] dataParentIdFields = new string[count];

            for (int i = 0; i < count; i++) {
                dataIdFields[i] = this[i].DataIdField;
                dataTextFields[i] = this[i].DataTextField;
                dataUrlFields[i] = this[i].DataUrlField;
                dataParentIdFields[i] = this[i].DataParentIdField;
            }

            Pair p1 = new Pair(dataIdFields, dataTextFields);
            Pair p2 = new Pair(dataUrlFields, dataParentIdFields);

            return new Pair(p1, p2);
        }

        /// <summary>
        /// Sets the marked field value to true.
        /// </summary>
        public void TrackViewState() {
            this._marked = true;
        }
    }
}
