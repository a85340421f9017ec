namespace Obout.ListBox
{
    public class ListBoxItemCollection : ListBoxPersistentCollection
    {
        public int Add(ListBoxItem item)
        {
            return List.Add(item);
        }

        public ListBoxItem this[int index]
        {
            get
            {
                return (ListBoxItem)List[index];
            }
        }
    }
}
