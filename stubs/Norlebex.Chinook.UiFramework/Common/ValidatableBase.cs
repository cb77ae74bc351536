// Stand-in for the maker's shared Norlebex.Chinook.UiFramework library: bindable objects with a validity flag.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Norlebex.Chinook.UiFramework.Common
{
    public interface IValidatable
    {
        bool IsValid { get; }
    }

    public abstract class ValidatableBase : IValidatable, INotifyPropertyChanged
    {
        private bool _isValid;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsValid
        {
            get { return _isValid; }
        }

        protected void UpdateIsValid(bool isValid)
        {
            ChangeAndNotify(ref _isValid, isValid, nameof(IsValid));
        }

        /// <summary>
        /// Sets the field and raises PropertyChanged when the value differs; returns whether it changed.
        /// </summary>
        protected bool ChangeAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
