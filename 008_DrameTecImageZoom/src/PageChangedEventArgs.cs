/*
 * Event data holding the page a pager moved to and, optionally, an enum value naming what
 * triggered the move. EventInvoker stays null with the single-argument constructor.
 */
using System;


namespace DrameTec.ImageZoom
{
    public class PageChangedEventArgs : EventArgs
    {
        private readonly int _newpage;
        private readonly Enum _invoker;

        public PageChangedEventArgs(int newpage)
        {
            _newpage = newpage;
        }

        public PageChangedEventArgs(int newpage, Enum invoker)
        {
            _newpage = newpage;
            _invoker = invoker;
        }

        public int NewPage
        {
            get { return _newpage; }
        }

        public Enum EventInvoker
        {
            get { return _invoker; }
        }
    }
}
