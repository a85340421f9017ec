using System.Web.UI.WebControls;

namespace Obout.Interface
{
    /// <summary>
    /// The CheckBox that 004's Poll creates by name; Poll gives it a style folder.
    /// </summary>
    public class OboutCheckBox : CheckBox
    {
        public string FolderStyle { get; set; }
    }
}
