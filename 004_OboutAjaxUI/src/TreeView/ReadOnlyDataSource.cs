/*
 * Data sources over an object given as DataSource: a flat one (a list, table or data set member)
 * and a hierarchical one (an IHierarchicalEnumerable, or an IHierarchicalDataSource object).
 */
using System;
using System.Collections;
using System.Web.UI;

namespace Obout.Ajax.UI.TreeView
{
    internal sealed class ReadOnlyDataSource : IDataSource
    {
        private readonly object _dataSource;
        private readonly string _dataMember;

        public ReadOnlyDataSource(object dataSource, string dataMember)
        {
            _dataSource = dataSource;
            _dataMember = dataMember;
        }

        event EventHandler IDataSource.DataSourceChanged { add { } remove { } }

        DataSourceView IDataSource.GetView(string viewName)
        {
            return new ReadOnlyDataSourceView(this, _dataMember, DataSourceHelper.GetResolvedDataSource(_dataSource, _dataMember));
        }

        ICollection IDataSource.GetViewNames()
        {
            return new string[0];
        }
    }

    internal sealed class ReadOnlyHierarchicalDataSource : IHierarchicalDataSource
    {
        private readonly object _dataSource;

        public ReadOnlyHierarchicalDataSource(object dataSource)
        {
            _dataSource = dataSource;
        }

        event EventHandler IHierarchicalDataSource.DataSourceChanged { add { } remove { } }

        HierarchicalDataSourceView IHierarchicalDataSource.GetHierarchicalView(string viewPath)
        {
            IHierarchicalDataSource source = _dataSource as IHierarchicalDataSource;
            if (source != null)
                return source.GetHierarchicalView(viewPath);
            return new View((IHierarchicalEnumerable)_dataSource);
        }

        private sealed class View : HierarchicalDataSourceView
        {
            private readonly IHierarchicalEnumerable _data;

            public View(IHierarchicalEnumerable data)
            {
                _data = data;
            }

            public override IHierarchicalEnumerable Select()
            {
                return _data;
            }
        }
    }
}
