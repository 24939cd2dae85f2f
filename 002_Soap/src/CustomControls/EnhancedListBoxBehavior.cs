using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Settings a list box takes from its XAML: the control that shows each item (ItemCardControl,
    /// for items of the type named by ItemModelTypeName) and the style of its item rows
    /// (VisibleItemStyle).
    /// </summary>
    public static class EnhancedListBoxBehavior
    {
        public static readonly DependencyProperty ItemCardControlProperty =
            DependencyProperty.RegisterAttached("ItemCardControl", typeof(Type), typeof(EnhancedListBoxBehavior), new PropertyMetadata(null, OnItemCardChanged));

        public static readonly DependencyProperty ItemModelTypeNameProperty =
            DependencyProperty.RegisterAttached("ItemModelTypeName", typeof(string), typeof(EnhancedListBoxBehavior), new PropertyMetadata(null, OnItemCardChanged));

        public static readonly DependencyProperty VisibleItemStyleProperty =
            DependencyProperty.RegisterAttached("VisibleItemStyle", typeof(Style), typeof(EnhancedListBoxBehavior), new PropertyMetadata(null, OnVisibleItemStyleChanged));

        public static Type GetItemCardControl(DependencyObject element) => (Type)element.GetValue(ItemCardControlProperty);

        public static void SetItemCardControl(DependencyObject element, Type value) => element.SetValue(ItemCardControlProperty, value);

        public static string GetItemModelTypeName(DependencyObject element) => (string)element.GetValue(ItemModelTypeNameProperty);

        public static void SetItemModelTypeName(DependencyObject element, string value) => element.SetValue(ItemModelTypeNameProperty, value);

        public static Style GetVisibleItemStyle(DependencyObject element) => (Style)element.GetValue(VisibleItemStyleProperty);

        public static void SetVisibleItemStyle(DependencyObject element, Style value) => element.SetValue(VisibleItemStyleProperty, value);

        private static void OnItemCardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cardType = GetItemCardControl(d);
            if (d is ItemsControl itemsControl && cardType != null)
            {
                itemsControl.ItemTemplate = new DataTemplate(FindType(GetItemModelTypeName(d)))
                {
                    VisualTree = new FrameworkElementFactory(cardType)
                };
            }
        }

        private static void OnVisibleItemStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ItemsControl itemsControl)
            {
                itemsControl.ItemContainerStyle = e.NewValue as Style;
            }
        }

        /// <summary>
        /// The type by its full name in this assembly; null (a template for any item) when none
        /// is named or found.
        /// </summary>
        private static Type FindType(string typeName)
        {
            return string.IsNullOrEmpty(typeName)
                ? null
                : typeof(EnhancedListBoxBehavior).Assembly.GetType(typeName) ?? AppDomain.CurrentDomain.GetAssemblies()
                    .Select(x => x.GetType(typeName)).FirstOrDefault(x => x != null);
        }
    }
}
