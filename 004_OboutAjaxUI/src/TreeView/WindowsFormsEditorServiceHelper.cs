/*
 * Lets type editors run from designer action code by acting as both the service provider and the
 * editor service that such editors expect. Requests for the editor service get this object. Every
 * other service is looked up through the site of the designer's component on each request, so
 * lookups follow whatever site the component has at that moment. Dialogs are shown through
 * UIServiceHelper with this object passed as the provider. Drop-down editing throws
 * NotSupportedException and closing a drop-down does nothing, so only modal dialog editors work
 * through this helper.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Obout.Ajax.UI.TreeView
{
    /// <summary>
    /// Exposes a method to open various kinds of form-based editors (including drop-down editors) within the Windows Forms Designer environment.
    /// </summary>
    internal sealed class WindowsFormsEditorServiceHelper : IWindowsFormsEditorService, IServiceProvider
    {

        /// <summary>
        /// The designer of the control under design.
        /// </summary>
        private ComponentDesigner _componentDesigner;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="componentDesigner">The ComponentDesigner object for the control under design.</param>
        public WindowsFormsEditorServiceHelper(ComponentDesigner componentDesigner) 
        {
            // The designer is kept rather than its component or site, so GetService reads both
            // fresh on every request. The designer must not be null, because GetService reads its
            // Component without a check.
            _componentDesigner = componentDesigner;
        }

        /// <summary>
        /// Returns an object that represents a service provided by the IServiceProvider system.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to retrieve.</param>
        /// <returns>An object that represents the requested service. If the requested service is not available, the return value will be null.</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            // if  IWindowsFormsEditorService service was requested
            if (serviceType == typeof(IWindowsFormsEditorService))
                // return this helper class, because the designer doesn't really support this service
                return this;
            // otherwise
            else
            {
                // if the designer is attached to a control
                if (_componentDesigner.Component != null)
                {
                    // get the site of the control (the host site)
                    ISite iSite = _componentDesigner.Component.Site;
                    // if the site is not null
                    if (iSite != null)
                        // return the requested service for that site
                        return iSite.GetService(serviceType);
                }
            }
            
            // This is reached when the designer has no component or the component has no site. The
            // caller then gets null, which is how IServiceProvider reports a service that is not
            // available.
            return null;
        }

        /// <summary>
        /// Closes any previously opened drop-down control area.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown()
        {
        }

        /// <summary>
        /// Shows a modal dialog for the specified dialog form.
        /// </summary>
        /// <param name="dialog">A form to display in a modal dialog box.</param>
        /// <returns>A DialogResult that indicates the result code returned from Form.ShowDialog.</returns>
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // try to maintain the focus on the document that is hosting this
            // control
            return UIServiceHelper.ShowDialog(this, dialog);
        }

        /// <summary>
        /// Shows the specified control in a drop-down area to enable interactive selection of a value.
        /// </summary>
        /// <param name="control">A control to display in a drop-down area.</param>
        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
            // drop-down editing is not supported
            throw new NotSupportedException();
        }
    }
}
