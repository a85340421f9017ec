/*
 * The Tree's DataBindings: NodeBinding items that keep their settings in view state.
 */
using System;
using System.Collections;
using System.Web.UI;

namespace Obout.Ajax.UI.TreeView
{
    public sealed class NodeBindingCollection : StateManagedCollection
    {
        public NodeBinding this[int index]
        {
            get { return (NodeBinding)((IList)this)[index]; }
        }

        /// <summary>
        /// Adds a binding (the page parser adds declared bindings with it).
        /// </summary>
        public int Add(NodeBinding binding)
        {
            return ((IList)this).Add(binding);
        }

        /// <summary>
        /// The binding whose DataMember names the item type (any case), else the first one without a
        /// DataMember, else null. NodeBinding has no depth, so the depth does not choose.
        /// </summary>
        internal NodeBinding GetBinding(string dataMember, int depth)
        {
            NodeBinding general = null;
            foreach (NodeBinding binding in this)
            {
                if (String.Equals(binding.DataMember, dataMember, StringComparison.OrdinalIgnoreCase))
                    return binding;
                if (general == null && binding.DataMember.Length == 0)
                    general = binding;
            }
            return general;
        }

        protected override object CreateKnownType(int index)
        {
            return new NodeBinding();
        }

        protected override Type[] GetKnownTypes()
        {
            return new Type[] { typeof(NodeBinding) };
        }

        protected override void SetDirtyObject(object o)
        {
            ((NodeBinding)o).SetDirty();
        }
    }
}
