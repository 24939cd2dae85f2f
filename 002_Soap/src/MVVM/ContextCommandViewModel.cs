/*
 * Bindable view model holding a display name, an image string and a command, which raises change
 * notifications through RefreshProperty from NotifyPropertyBase. Each setter compares against the
 * stored value first, so assigning an equal value raises nothing.
 */
using System;
using System.Windows.Input;
using Soap.Windows;


namespace Soap.MVVM
{
    public class ContextCommandViewModel : NotifyPropertyBase
    {
        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                // The comparison is ordinal, so values that differ only in case count as changes
                // and raise a notification.
                if (string.Equals(name, value, StringComparison.Ordinal)) return;
                name = value;
                RefreshProperty(nameof(Name));
            }
        }
        private string image;
        public string Image
        {
            get { return image; }
            set
            {
                if (string.Equals(image, value, StringComparison.Ordinal)) return;
                image = value;
                RefreshProperty(nameof(Image));
            }
        }
        private ICommand command;
        public ICommand Command
        {
            get { return command; }
            set
            {
                // object.Equals uses the command's own equality, which is reference identity
                // unless the command type overrides it.
                if (Equals(command, value)) return;
                command = value;
                RefreshProperty(nameof(Command));
            }
        }
        public ContextCommandViewModel()
        {

        }
        /// <summary>
        /// The values are assigned through the setters, so each non-null argument raises a
        /// notification, while a null argument matches the initial null field and raises nothing.
        /// </summary>
        public ContextCommandViewModel(string name, string image, ICommand command)
        {
            Name = name;
            Image = image;
            Command = command;
        }
    }
}
