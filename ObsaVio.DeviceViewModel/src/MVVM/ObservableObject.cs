using System;
using System.ComponentModel;
using System.Dynamic;
using System.Linq.Expressions;
using System.Windows.Threading;

namespace MVVM
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged by name or by property expression.
    /// </summary>
    public class ObservableObject : DynamicObject, INotifyPropertyChanged
    {
        #region Dispatcher

        /// <summary>
        /// Dispatcher of the thread that first uses a view model (the UI thread in the program).
        /// </summary>
        public static Dispatcher Dispatcher { get; set; } = Dispatcher.CurrentDispatcher;

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            // Copied to a local so a handler removed on another thread between the check and the
            // call cannot make it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a member access such as () => Name; any other form throws
            // InvalidCastException.
            NotifyPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        #endregion
    }
}
