/*
 * A binding whose source is the ancestorLevel-th ancestor of type T found by walking up the tree,
 * where level 1 is the nearest. The path is then read from that ancestor.
 */
using System.Windows.Data;

namespace Soap.CustomControls.TreeListView
{
    public class AncestorTypeBinding<T> : Binding where T : class
    {
        private AncestorTypeBinding()
        { }

        public AncestorTypeBinding(string path) : this(path, 1)
        { }

        public AncestorTypeBinding(string path, int ancestorLevel)
            : base(path)
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(T), ancestorLevel);
        }
    }
}
