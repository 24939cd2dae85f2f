using Soap.Windows;
using System.Windows;

namespace Soap.RevitKnowledgebase
{
    public partial class ElementRelationCacheView : SoapWindow
    {
        public ElementRelationCacheView(Window parentWindow) : base(parentWindow, false, true, true)
        {
            InitializeComponent();
        }
    }
}
