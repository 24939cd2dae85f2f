/*
 * Drives a color picker dialog over a fixed palette of 32 hex codes. The constructor preselects
 * the caller's color or a default, marks it with IsSelected and stores it in CurrentColor. Picking
 * through SelectColorCommand clears every other selection, stores the pick, sets the view's
 * DialogResult to true and closes the view. SaveSelectedColorCommand routes the selected item
 * through that same path, while CancelCommand closes without setting DialogResult. ColorItem holds
 * one hex code and its selection flag and raises change notifications for both.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Soap.MVVM;

namespace Soap.Labels.UI.ColorPalettePicker
{
    public class ColorPalettePickerViewModel : Soap.MVVM.NotifyPropertyBase
    {
        private ColorItem _currentColor;
        /// <summary>
        /// Each read builds a new command object, so bindings only receive a fresh instance when a
        /// change notification is raised for the property.
        /// </summary>
        public ActionRelayCommand CancelCommand
        {
            get { return new ActionRelayCommand(Cancel); }
        }

        public ActionRelayParameterCommand SaveSelectedColorCommand
        {
            get { return new ActionRelayParameterCommand(SaveSelectedColor); }
        }

        private ObservableCollection<ColorItem> colors;
        public ObservableCollection<ColorItem> Colors
        {
            get
            {
                return colors;
            }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference check:
                // assigning the same collection again raises nothing.
                if (Equals(colors, value))
                    return;

                colors = value;
                // Bindings re-read the command getter and get a new instance along with the new
                // collection.
                RefreshProperty(nameof(SaveSelectedColorCommand));
                RefreshProperty(nameof(Colors));
            }
        }

        /// <summary>
        /// Holds the chosen color; after a pick it is the item whose IsSelected is true.
        /// </summary>
        public ColorItem CurrentColor
        {
            get { return _currentColor; }
            set
            {
                if (_currentColor != value)
                {
                    _currentColor = value;
                    RefreshProperty(nameof(CurrentColor));
                    RefreshProperty(nameof(CurrentColor));
                }
            }
        }

        private ColorPalettePickerView _view;

        /// <summary>
        /// Unlike the other two commands, this one is set once in the constructor, so
        /// SaveSelectedColor reuses the same instance.
        /// </summary>
        public ActionRelayParameterCommand SelectColorCommand { get; }

        public ColorPalettePickerViewModel(ColorPalettePickerView view, string selectedColor)
        {
            _view = view;
            ObservableCollection<ColorItem> defaultCategoriesCollection = new ObservableCollection<ColorItem>()
            {
                new ColorItem
                {
                    HexCode = "#3b82f6",
                },
                new ColorItem
                {
                    HexCode = "#10b981",
                },
                new ColorItem
                {
                    HexCode = "#f59e0b",
                },
                new ColorItem
                {
                    HexCode = "#ef4444",
                },
                new ColorItem
                {
                    HexCode = "#8b5cf6",
                },
                new ColorItem
                {
                    HexCode = "#06b5d2",
                },
                new ColorItem
                {
                    HexCode = "#84cc16",
                },
                new ColorItem
                {
                    HexCode = "#f97316",
                },
                new ColorItem
                {
                    HexCode = "#1d4ed8",
                },
                new ColorItem
                {
                    HexCode = "#059669",
                },
                new ColorItem
                {
                    HexCode = "#d97706",
                },
                new ColorItem
                {
                    HexCode = "#dc2626",
                },
                new ColorItem
                {
                    HexCode = "#7c3aed",
                },
                new ColorItem
                {
                    HexCode = "#0891b2",
                },
                new ColorItem
                {
                    HexCode = "#65a30d",
                },
                new ColorItem
                {
                    HexCode = "#ea580c",
                },
                new ColorItem
                {
                    HexCode = "#2563eb",
                },
                new ColorItem
                {
                    HexCode = "#047857",
                },
                new ColorItem
                {
                    HexCode = "#ca8a04",
                },
                new ColorItem
                {
                    HexCode = "#b91c1c",
                },
                new ColorItem
                {
                    HexCode = "#6d28d9",
                },
                new ColorItem
                {
                    HexCode = "#0e7490",
                },
                new ColorItem
                {
                    HexCode = "#4d7c0f",
                },
                new ColorItem
                {
                    HexCode = "#c2410c",
                },
                new ColorItem
                {
                    HexCode = "#475569",
                },
                new ColorItem
                {
                    HexCode = "#374151",
                },
                new ColorItem
                {
                    HexCode = "#6b7280",
                },
                new ColorItem
                {
                    HexCode = "#9ca3af",
                },
                new ColorItem
                {
                    HexCode = "#64748b",
                },
                new ColorItem
                {
                    HexCode = "#52525b",
                },
                new ColorItem
                {
                    HexCode = "#71717a",
                },
                new ColorItem
                {
                    HexCode = "#a1a1aa",
                }
            };
            Colors = defaultCategoriesCollection;

            SelectColorCommand = new ActionRelayParameterCommand(ColorPaletteSelectionChanged);

            // Matching is exact and case-sensitive: "#3B82F6" does not match "#3b82f6" and falls
            // back to "#374151". That default is in the list, so CurrentColor is never null on the
            // next line.
            if (!string.IsNullOrEmpty(selectedColor) && Colors.Any(x => x.HexCode == selectedColor))
                CurrentColor = Colors.Where(x => x.HexCode == selectedColor).FirstOrDefault();
            else
                CurrentColor = Colors.Where(x => x.HexCode == "#374151").FirstOrDefault();

            CurrentColor.IsSelected = true;
        }

        /// <summary>
        /// Parameters that are not ColorItem are ignored. Setting DialogResult requires the view to
        /// have been opened with ShowDialog.
        /// </summary>
        private void ColorPaletteSelectionChanged(object obj)
        {
            if (obj is ColorItem colorItem)
            {
                foreach (var item in Colors)
                {
                    item.IsSelected = false;
                }

                colorItem.IsSelected = true;
                CurrentColor = colorItem;
                _view.DialogResult = true;
                _view.Close();
            }
        }

        /// <summary>
        /// Only the first selected item is forwarded. When nothing is selected, the final Close
        /// ends the dialog without DialogResult being set.
        /// </summary>
        private void SaveSelectedColor(object obj)
        {
            if(Colors.Any(x=>x.IsSelected))
            {
                var selectedColor = Colors.Where(x => x.IsSelected).FirstOrDefault();
                if (selectedColor != null)
                    SelectColorCommand.Execute(selectedColor);
            }
            _view.Close();
        }

        /// <summary>
        /// Closes without setting DialogResult, so the dialog does not report true.
        /// </summary>
        private void Cancel()
        {
            _view.Close();
        }
    }

    /// <summary>
    /// One palette entry; both setters skip notification when the value is unchanged, and HexCode
    /// compares ordinally.
    /// </summary>
    public class ColorItem : Soap.MVVM.NotifyPropertyBase
    {
        private string hexCode;
        public string HexCode 
        {
            get
            {
                return hexCode;
            }
            set
            {
                if (string.Equals(hexCode, value))
                    return;

                hexCode = value;
                RefreshProperty(nameof(HexCode));
            }
        }

        private bool _isSelected;
        public bool IsSelected 
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if(_isSelected!=value)
                {
                    _isSelected = value;
                    RefreshProperty(nameof(IsSelected));
                    RefreshProperty(nameof(IsSelected));
                }
            }
        }
    }
}
