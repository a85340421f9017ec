namespace Obout.Interface
{
    /// <summary>
    /// CSS classes of a drop-down list; the controls of its family override what they render.
    /// </summary>
    public class OboutDropDownListCssSettings : OboutPersistentObject
    {
        public virtual string ItemsContainer { get; set; }

        public virtual string SerializeToJSON()
        {
            return "{}";
        }
    }
}
