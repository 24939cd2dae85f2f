/*
 * Provides the code-behind for a user control that displays a parameter tree. Callers feed it
 * through the ListSource dependency property and read the tree's selection through
 * SelectionHandler. Selection changes raised by the inner tree view are re-raised as this
 * control's own SelectedItemChanged event.
 */
using Autodesk.Revit.UI;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.MVVM;
using Soap.VisualHierarchy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Soap.Tools.ParameterPrompt
{
	/// <summary>
	/// Interaction logic for ParameterSelectionControl.xaml
	/// </summary>
	public partial class ParameterSelectionControl: UserControl
	{
		/// <summary>
		/// The property is registered with a null default, so ListSource reads null until a source
		/// is bound or assigned.
		/// </summary>
		public static readonly DependencyProperty ListSourceProperty = DependencyProperty.Register(nameof(ListSource), typeof(ParameterSelectionListSource), typeof(ParameterSelectionControl), new PropertyMetadata(null));
		public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

		public ParameterSelectionControl()
		{
			InitializeComponent();
		}
		public ParameterSelectionListSource ListSource
		{
			get => (ParameterSelectionListSource)GetValue(ListSourceProperty);
			set => SetValue(ListSourceProperty, value);
		}

		/// <summary>
		/// This hands out the handler owned by the inner tree control, so selection state lives
		/// there and is not copied into this control.
		/// </summary>
		public TreeViewSelectionHandler<GenericHierarchyItem> SelectionHandler => commonBucketTreeControl.SelectionHandler;

		/// <summary>
		/// The original sender and event arguments are passed through unchanged. Events from any
		/// sender that is not a GenericItemTreeView are dropped.
		/// </summary>
		private void TreeViewMultiSelector_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (sender is GenericItemTreeView treeView)
			{
				SelectedItemChanged?.Invoke(sender, e);
			}
		}

		private void ContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
		}
	}
}
