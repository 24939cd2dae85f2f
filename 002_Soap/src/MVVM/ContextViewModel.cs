/*
 * Holds one entry's name, optional image and parameterised command for binding. IsValidCommand and
 * Height are set from whether an action was given. Only IsValidCommand can change later, and it
 * raises change notification when it does.
 */
using System;


namespace Soap.MVVM
{
    public class ContextViewModel : NotifyPropertyBase
    {
        private bool _isValidCommand;

        public string Name { get; }
        public ActionRelayParameterCommand Command { get; }        
        public bool IsValidCommand { get => _isValidCommand;
            set
            {
                if (_isValidCommand == value) return;
                _isValidCommand = value;
                RefreshProperty(nameof(IsValidCommand));
            }
        }

        public System.Windows.Media.Imaging.BitmapSource? Image { get; }
        public double Height { get; }


        public ContextViewModel(string name, System.Windows.Media.Imaging.BitmapSource? image, Action<object?> action)
        {
            this.Name = name;
            this.Image = image;
            this.Command = new ActionRelayParameterCommand(action);
            this.IsValidCommand = action != null;
            // With no action the entry is 8 units high and IsValidCommand is false; with an action
            // it is 20 units high and true.
            this.Height = action == null ? 8 : 20;
        }

        /// <summary>
        /// Same as the first constructor, but also passes canExecute to the command.
        /// </summary>
        public ContextViewModel(string name, System.Windows.Media.Imaging.BitmapSource? image, Action<object> action, Func<object, bool>? canExecute)
        {
            this.Name =name;
            this.Image = image;
            this.Command = new ActionRelayParameterCommand(action, canExecute);
            this.IsValidCommand = action != null;
            this.Height = action == null ? 8 : 20;
        }
    }
}
