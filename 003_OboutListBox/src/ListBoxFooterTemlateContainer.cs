/*
 * Naming container for a list box footer template, holding the owning ListBox and two counts.
 * Through INamingContainer, controls instantiated into it get IDs scoped by this container. The
 * counts live in plain fields, start at 0 and are not kept in view state, so they hold only what
 * is set during the current request.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

using Obout.ListBox;
using Obout.Interface;

using System.ComponentModel.Design;
using System.CodeDom.Compiler;

namespace Obout.ListBox
{
    /// <summary>
    /// ToolboxItem(false) keeps this helper container out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class ListBoxFooterTemlateContainer : WebControl, INamingContainer
    {
		#region Private members

		private ListBox _parent;
        private int _itemsCount;
        private int _itemsLoadedCount;

		#endregion

		#region Constructors

		public ListBoxFooterTemlateContainer(ListBox parent)
		{
			_parent = parent;
		}

		#endregion

        #region Public properties

        public int ItemsCount
        {
            get
            {
                return _itemsCount;
            }
            set
            {
                _itemsCount = value;
            }
        }

        public int ItemsLoadedCount
        {
            get
            {
                return _itemsLoadedCount;
            }
            set
            {
                _itemsLoadedCount = value;
            }
        }

        #endregion

    }
}
