/*
 * Base control that connects a tree control to its data and decides when to bind. It takes data
 * either from a control named by DataSourceID or from the DataSource object. A flat object is
 * wrapped in a ReadOnlyDataSource and a hierarchical one in a ReadOnlyHierarchicalDataSource.
 * ConnectToDataSource caches the result and, for source controls, subscribes to their change
 * events until a data property change invalidates the cache. OnPagePreLoad and OnLoad set
 * RequiresDataBinding; PerformSelect then binds, either directly or through a select callback, and
 * subclasses fill in the PerformDataBinding overloads.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Permissions;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web;
using System.ComponentModel.Design;

namespace Obout.Ajax.UI.TreeView
{
    [
    AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal),
    AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
    Designer(typeof(OboutDataBoundControlDesigner))
    ]
    public abstract class OboutDataBoundControl : DataBoundScriptControlBase
    {
        /// <summary>
        /// View state key whose presence means the control has already bound once; it is used to
        /// avoid rebinding on postback.
        /// </summary>
        private const string DataBoundViewStateKey = "_!DataBound";
        private DataSourceSelectArguments _arguments;
        private object _currentDataSource;
        /// <summary>
        /// True when the cached source came from DataSourceID; only such sources get change
        /// handlers attached.
        /// </summary>
        private bool _currentDataSourceIsFromControl;
        /// <summary>
        /// Cleared by OnDataPropertyChanged; while true, GetDataSource and ConnectToDataSource
        /// reuse the cached objects.
        /// </summary>
        private bool _currentDataSourceValid;
        private DataSourceView _currentView;
        /// <summary>
        /// Set while a select is running, so view change events raised during it do not request
        /// another binding.
        /// </summary>
        private bool _ignoreDataSourceViewChanged;
        private bool _pagePreLoadFired;

        protected OboutDataBoundControl()
        {
        }

        protected OboutDataBoundControl(string tag) : base(tag)
        {
        }


        [Category("Data")]
        [DefaultValue("")]
        [Themeable(false)]
        public virtual string DataMember
        {
            get
            {
                object obj2 = this.ViewState["DataMember"];
                if (obj2 != null)
                {
                    return (string)obj2;
                }
                return string.Empty;
            }
            set
            {
                this.ViewState["DataMember"] = value;
                // Changing DataMember invalidates the cached source, so the next connection
                // fetches a view with the new member name.
                OnDataPropertyChanged();
            }
        }



        /// <summary>
        /// Adds the IDReferenceProperty attribute only; storage stays in the base property.
        /// </summary>
        [IDReferenceProperty(typeof(DataSourceControl))]
        public override string DataSourceID
        {

            get
            {
                return base.DataSourceID;
            }

            set
            {
                base.DataSourceID = value;
            }
        }


        protected virtual DataSourceSelectArguments CreateDataSourceSelectArguments()
        {
            return DataSourceSelectArguments.Empty;
        }

        protected virtual DataSourceView GetData()
        {
            // Only a flat source yields a view here; for a hierarchical source the cast gives
            // null, and PerformSelect then takes its direct binding path.
            return this.ConnectToDataSource() as DataSourceView;
        }

        protected virtual object GetDataSource()
        {
            IHierarchicalDataSource hierarchicalDataSource;
            // The cache is skipped in design mode, so the designer always resolves the source
            // again.
            if ((!this.DesignMode) && _currentDataSourceValid && (_currentDataSource != null))
            {
                return _currentDataSource;
            }
            string dataSourceID = DataSourceID;
            hierarchicalDataSource = null;
            if (dataSourceID.Length != 0)
            {
                Control control = DataBoundControlHelper.FindControl(this, dataSourceID);
                if (control == null)
                {

                    // A DataSourceID that names no control throws. A control that is neither a
                    // hierarchical nor a flat source makes the method return null, as does an
                    // empty ID.
                    throw new Exception(string.Format("DataControl DataSource Doesnt Exist, ID:{0}", dataSourceID));

                }
                hierarchicalDataSource = control as IHierarchicalDataSource;
                if (hierarchicalDataSource != null)
                {
                    return hierarchicalDataSource;
                }
                IDataSource dataSource = control as IDataSource;
                if (dataSource != null)
                {
                    return dataSource;
                }
            }
            return hierarchicalDataSource;
        }

        protected virtual HierarchicalDataSourceView GetHierarchicalData(string viewPath)
        {
            HierarchicalDataSourceView view;
            string path = viewPath;
            // Expects the connected source to be hierarchical; a view missing for the given path
            // throws.
            view = (this.ConnectToDataSource() as IHierarchicalDataSource).GetHierarchicalView(path);

            if (view == null)
            {
                throw new Exception(string.Format("Hierarchical DataControl View Not Found, ID:{0}", this.ID));
            }
            return view;
        }

        protected void MarkAsDataBound()
        {
            ViewState[DataBoundViewStateKey] = true;
        }

        protected override void OnDataPropertyChanged()
        {
            _currentDataSourceValid = false;
            base.OnDataPropertyChanged();
        }

        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
            RequiresDataBinding = true;
        }

        protected virtual void OnDataSourceViewChanged(object sender, EventArgs e)
        {
            if (!_ignoreDataSourceViewChanged)
            {
                RequiresDataBinding = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The source is connected during load, so change events are attached before any
            // binding decision is made.
            ConfirmInitState();
            ConnectToDataSource();
            // Runs only if OnPagePreLoad did not run for this control and no binding has been
            // recorded yet. It requests binding on a first request, and on a postback only when
            // view state is enabled.
            if ((this.Page != null) && !_pagePreLoadFired &&
                (this.ViewState[DataBoundViewStateKey] == null))
            {
                if (!this.Page.IsPostBack)
                {
                    RequiresDataBinding = true;
                }
                else if (this.IsViewStateEnabled)
                {
                    RequiresDataBinding = true;
                }
            }
            base.OnLoad(e);
        }

        protected override void OnPagePreLoad(object sender, EventArgs e)
        {
            base.OnPagePreLoad(sender, e);
            if (this.Page != null)
            {
                // A first request always binds; a postback binds only when view state is enabled
                // and holds no record of an earlier binding.
                if (!this.Page.IsPostBack)
                {
                    RequiresDataBinding = true;
                }
                else if (this.IsViewStateEnabled && (this.ViewState[DataBoundViewStateKey] == null))
                {
                    RequiresDataBinding = true;
                }
            }
            _pagePreLoadFired = true;
        }

        protected virtual void PerformDataBinding()
        {
        }

        protected virtual void PerformDataBinding(IEnumerable data)
        {
        }

        protected override void PerformSelect()
        {
            // Without DataSourceID the DataBinding event is raised before data is fetched; with
            // DataSourceID it is raised in the select callback once data arrives.
            if (DataSourceID.Length == 0)
            {
                this.OnDataBinding(EventArgs.Empty);
            }
            DataSourceView data = GetData();
            if (data != null)
            {
                // Binding is marked complete and view change events are muted before Select runs,
                // so changes raised by the select itself do not set RequiresDataBinding again.
                _arguments = CreateDataSourceSelectArguments();
                _ignoreDataSourceViewChanged = true;
                RequiresDataBinding = false;
                this.MarkAsDataBound();
                data.Select(_arguments, new DataSourceViewSelectCallback(OnDataSourceViewSelectCallback));
            }
            else
            {
                // Hierarchical sources take this path and bind synchronously through the
                // parameterless PerformDataBinding.
                this.PerformDataBinding();
                RequiresDataBinding = false;
                this.MarkAsDataBound();
                this.OnDataBound(EventArgs.Empty);
            }
        }
        protected override void ValidateDataSource(object dataSource)
        {
            if (dataSource != null)
            {
                // Accepts null, hierarchical enumerables, list sources, hierarchical sources,
                // enumerables and IDataSource objects. A string passes as IEnumerable, while a
                // boxed int throws.
                if ((((!(dataSource is IHierarchicalEnumerable)) &&
                    !(dataSource is IListSource)) && !(dataSource is IHierarchicalDataSource)) &&
                    !(dataSource is IEnumerable))
                {
                    if (dataSource is IDataSource)
                    {
                        return;
                    }
                    throw new Exception("Invalid data source");
                }
            }
        }

        private object ConnectToDataSource()
        {
            if (_currentDataSourceValid && !this.DesignMode)
            {
                // With a valid cache, a DataSourceID combined with a source that did not come from
                // that control means both DataSource and DataSourceID are set, which throws.
                if ((!_currentDataSourceIsFromControl && (DataSourceID != null)) && (DataSourceID.Length != 0))
                {

                    throw new Exception(string.Format("DataControl Multiple DataSources, ID:{0}", this.ID));

                }
                if (IsHieraricalDataSourceType(_currentDataSource))
                {
                    return _currentDataSource;
                }
                return _currentView;
            }
            if ((_currentDataSource != null) || (_currentView != null))
            {
                // Handlers attached on an earlier connection are removed before the source is
                // replaced, so events from an old source no longer request binding.
                if (_currentDataSourceIsFromControl)
                {
                    if (_currentView != null)
                    {
                        _currentView.DataSourceViewChanged -= new EventHandler(OnDataSourceViewChanged);
                    }
                    else
                    {
                        (_currentDataSource as IHierarchicalDataSource).DataSourceChanged -= new EventHandler(OnDataSourceChanged);
                    }
                }
            }
            _currentDataSource = this.GetDataSource();
            _currentDataSourceIsFromControl = base.IsBoundUsingDataSourceID;
            string dataMember = this.DataMember;
            if (_currentDataSource == null)
            {
                // Without a source control, the DataSource object is wrapped according to its
                // shape; DataMember is passed only to the flat wrapper.
                if (IsHieraricalDataSourceType(DataSource))
                {
                    _currentDataSource = new ReadOnlyHierarchicalDataSource(DataSource);
                }
                else
                {
                    _currentDataSource = new ReadOnlyDataSource(DataSource, dataMember);

                }
            }
            else if (DataSource != null)
            {

                // Setting both a DataSourceID that resolves to a control and DataSource throws.
                throw new Exception(string.Format("DataControl Multiple DataSources, ID:{0}", this.ID));

            }
            _currentDataSourceValid = true;
            if (!IsHieraricalDataSourceType(_currentDataSource))
            {
                // Flat sources are always used through the view named by DataMember; an empty
                // member asks for the source's default view, and a missing view throws.
                DataSourceView view = (_currentDataSource as IDataSource).GetView(dataMember);
                if (view == null)
                {
                    throw new Exception(string.Format("DataControl_ViewNotFound, ID:{0}", this.ID));

                }
                _currentView = view;
            }
            if ((_currentDataSource != null) || (_currentView != null))
            {
                // Only source controls are watched. A flat source reports changes through its
                // view, and a hierarchical source through DataSourceChanged.
                if (_currentDataSourceIsFromControl)
                {
                    if (_currentView != null)
                    {
                        _currentView.DataSourceViewChanged += new EventHandler(OnDataSourceViewChanged);
                    }
                    else
                    {
                        (_currentDataSource as IHierarchicalDataSource).DataSourceChanged += new EventHandler(OnDataSourceChanged);
                    }
                }
            }
            if (IsHieraricalDataSourceType(_currentDataSource))
            {
                return _currentDataSource;
            }
            return _currentView;
        }

        private bool IsHieraricalDataSourceType(object data)
        {
            if (!(data is IHierarchicalDataSource))
            {
                // A source counts as hierarchical if it is an IHierarchicalDataSource or an
                // IHierarchicalEnumerable.
                return (data is IHierarchicalEnumerable);
            }
            return true;
        }

        private void OnDataSourceViewSelectCallback(IEnumerable data)
        {
            if (data != null)
            {
                // Change events are listened to again only once data has actually arrived; a null
                // result leaves them muted and raises no binding events.
                _ignoreDataSourceViewChanged = false;
                if (DataSourceID.Length > 0)
                {
                    this.OnDataBinding(EventArgs.Empty);
                }
                this.PerformDataBinding(data);

                this.OnDataBound(EventArgs.Empty);
            }
        }

    }
}
