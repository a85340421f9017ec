/*
 * Helpers for binding the tree to data. They resolve a data source object to an enumerable of
 * rows, copy those rows into a mutable list, and split that list into root rows and the children
 * of a given row by comparing an ID column with a parent ID column. The filter methods remove
 * whatever they return from the list passed in, so repeated calls on one copied list consume it
 * level by level and no row is handed out twice. A naming-container control lookup and a read-only
 * data source view round out the helpers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Security.Permissions;

namespace Obout.Ajax.UI.TreeView
{
    static class CollectionDataHelper
    {
        internal static IList CopyDataSource(IEnumerable data)
        {
            // Create a data source array that will be a copy of the original data source
            // This new copy will be used to filter out each of the entries as accessed
            ArrayList copiedDataSource = new ArrayList();
            // Enumerates the source once; the filter methods then remove from this copy, leaving
            // the caller's source unchanged.
            foreach (object item in data)
            {
                copiedDataSource.Add(item);
            }
            return copiedDataSource;
        }

        internal static IList FilterChildren(string dataFieldID, string dataFieldParentID, object parentDataItem, IList data)
        {
            ArrayList children = new ArrayList();
            // Compares each row's parent ID value with the parent row's ID value using
            // object.Equals, so a boxed int 5 matches another boxed 5 but not the string "5".
            object parentDataValue = DataBinder.GetPropertyValue(parentDataItem, dataFieldID);
            foreach (object item in data)
            {
                object potentialParentValue = DataBinder.GetPropertyValue(item, dataFieldParentID);
                if (object.Equals(parentDataValue, potentialParentValue))
                {
                    children.Add(item);
                }
            }
            // Matches are removed after the scan because removing inside the foreach would break
            // the enumeration.
            foreach (object child in children)
            {
                data.Remove(child);
            }
            return children;
        }

        /// <summary>
        /// Same as the overload above, but matches rows against the given id value instead of
        /// reading the ID column of a row.
        /// </summary>
        internal static IList FilterChildren(string dataFieldID, string dataFieldParentID, object id, object parentDataItem, IList data)
        {
            ArrayList children = new ArrayList();
            foreach (object item in data)
            {
                object potentialParentValue = DataBinder.GetPropertyValue(item, dataFieldParentID);
                if (object.Equals(id, potentialParentValue))
                {
                    children.Add(item);
                }
            }
            foreach (object child in children)
            {
                data.Remove(child);
            }
            return children;
        }

        internal static IList FilterRootDataItems(string dataFieldParentID, IList data)
        {
            ArrayList rootItems = new ArrayList();
            foreach (object item in data)
            {
                // Collects roots first and removes them afterwards, for the same enumeration
                // reason as in FilterChildren.
                if (IsRootDataItem(dataFieldParentID, item))
                {
                    rootItems.Add(item);
                }
            }
            foreach (object rootItem in rootItems)
            {
                data.Remove(rootItem);
            }
            return rootItems;
        }
        internal static bool IsRootDataItem(string dataFieldParentID, object dataItem)
        {
            // Only null or DBNull marks a root; a parent ID of 0 or an empty string does not.
            object o = DataBinder.GetPropertyValue(dataItem, dataFieldParentID);
            if (o == null || o is DBNull)
            {
                return true;
            }
            return false;
        }

    }

    static class DataBoundControlHelper
    {
        public static Control FindControl(Control control, string controlID) {
            // Searches outward from the control's own naming container, moving up one container at
            // a time and asking each for the ID. The page is the last container searched. A miss
            // there returns null, and a chain that ends before reaching the page throws.
            Control namingContainer = control;
            Control control3 = null;
            if (control != control.Page) {
                while ((control3 == null) && (namingContainer != control.Page)) {
                    namingContainer = namingContainer.NamingContainer;
                    if (namingContainer == null) {
                        throw new Exception(string.Format("DataBound ControlHelper NoNamingContainer, Name:{0} ID={1}", control.GetType().Name, control.ID));
                    }
                    control3 = namingContainer.FindControl(controlID);
                }
                return control3;
            }
            // When the control is the page itself, a plain FindControl on it is enough.
            return control.FindControl(controlID);
        }


    }


    internal sealed class DataSourceHelper
    {
        private DataSourceHelper()
        {

        }
        // Methods
        internal static IEnumerable GetResolvedDataSource(object dataSource, string dataMember)
        {

            if (dataSource != null)
            {
                // An IListSource that is not a list collection, such as a DataTable, returns its
                // list directly. One that is a collection, such as a DataSet, picks the member
                // named by dataMember, or the first member when dataMember is empty. It throws if
                // no enumerable member value can be produced.
                IListSource source = dataSource as IListSource;
                if (source != null)
                {
                    IList list = source.GetList();
                    if (!source.ContainsListCollection)
                    {
                        return list;
                    }
                    if ((list != null) && (list is ITypedList))
                    {
                        PropertyDescriptorCollection itemProperties = ((ITypedList)list).GetItemProperties(new PropertyDescriptor[0]);
                        if ((itemProperties == null) || (itemProperties.Count == 0))
                        {
                            throw new Exception();
                        }
                        PropertyDescriptor descriptor = null;
                        if (string.IsNullOrEmpty(dataMember))
                        {
                            descriptor = itemProperties[0];
                        }
                        else
                        {
                            descriptor = itemProperties.Find(dataMember, true);
                        }
                        if (descriptor != null)
                        {
                            // Member values are read from the first item of the source's list.
                            object component = list[0];
                            object obj3 = descriptor.GetValue(component);
                            if ((obj3 != null) && (obj3 is IEnumerable))
                            {
                                return (IEnumerable)obj3;
                            }
                        }
                        throw new Exception();
                    }
                }
                // Any other IEnumerable passes through as is; null or a non-enumerable source
                // yields null.
                if (dataSource is IEnumerable)
                {
                    return (IEnumerable)dataSource;
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Presents an already resolved enumerable as a DataSourceView belonging to a
    /// ReadOnlyDataSource.
    /// </summary>
    internal sealed class ReadOnlyDataSourceView : DataSourceView
    {
        private IEnumerable _dataSource;

        public ReadOnlyDataSourceView(ReadOnlyDataSource owner, string name, IEnumerable dataSource)
            : base(owner, name)
        {
            this._dataSource = dataSource;
        }

        protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
        {

            // Throws if the arguments ask for sorting, paging or a total row count, since this
            // view only hands back the stored enumerable unchanged.
            arguments.RaiseUnsupportedCapabilitiesError(this);
            return _dataSource;
        }
    }

}
