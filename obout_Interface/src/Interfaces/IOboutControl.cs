using System.Collections;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Obout.Ajax.UI.HtmlControls;

namespace Obout.Interface.Interfaces
{
    /// <summary>
    /// What OboutControlFactory needs from a control to build, style and render it.
    /// </summary>
    public interface IOboutControl
    {
        Hashtable AvailableClientIds { get; }

        List<HtmlLink> HtmlLinksAddedToHead { get; }

        string LinkToEmbeddedStyleSheet { get; }

        bool StyleSheetReferenceAdded { get; set; }

        string FolderStyle { get; set; }

        OboutDiv Container { get; }

        Literal ScriptContainerContent { get; set; }

        ScriptManagerHelper ScriptManager { get; set; }

        bool HasChildControlsCreated { get; }

        void ForceCreateChildControls();

        string CreateClientScript(bool createOnlyClientObject);
    }
}
