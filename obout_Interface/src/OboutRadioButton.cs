using System.Web.UI.WebControls;

namespace Obout.Interface
{
    /// <summary>
    /// The RadioButton that 004's Poll creates by name; Poll gives it a style folder.
    /// </summary>
    public class OboutRadioButton : RadioButton
    {
        public string FolderStyle { get; set; }
    }
}
