using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Garmevo.Interface.Validation
{
    /// <summary>
    /// Wraps one property of an item with a list of checks. A check returns an empty string when
    /// the value passes, or otherwise an error message.
    /// </summary>
    public class PropertyValidator<T> : INotifyPropertyChanged, IPropertyValidator
    {
        private const string DEFAULT_PROPERTY_DISPLAY_NAME = "";

        private const string IS_VALID_PROPERTY_NAME = "IsValid";

        private readonly T _item;
        private readonly IList<Func<T, string>> _validationFuncs;

        public PropertyValidator(T item, string propertyName, IList<Func<T, string>> validationFuncs, string propertyDisplayName = DEFAULT_PROPERTY_DISPLAY_NAME)
        {
            // A null, empty or whitespace display name falls back to the property name.
            PropertyDisplayName = string.IsNullOrWhiteSpace(propertyDisplayName) ? propertyName : propertyDisplayName;
            PropertyName = propertyName;
            _item = item;
            _validationFuncs = validationFuncs;
        }

        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChanged Implementation

        /// <summary>
        /// The name of the property
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Indicates whether the property/value is valid
        /// </summary>
        public bool IsValid { get { return _validationFuncs.All(x => x.Invoke(_item) == string.Empty); } }

        /// <summary>
        /// Display Name for the property
        /// </summary>
        public string PropertyDisplayName { get; set; }

        /// <summary>
        /// Returns the validation error based on the supplied val functions
        /// </summary>
        /// <returns></returns>
        public string GetValidationError()
        {
            if(_validationFuncs.Count <= 0)
            {
                return string.Empty;
            }

            // Null and whitespace messages are dropped, and the rest are joined with new lines.
            // For example, "A", "", "B" gives "A" + NewLine + "B". If every message is dropped,
            // the result is an empty string.
            return _validationFuncs.Select(x => x.Invoke(_item)).Where(x => !string.IsNullOrWhiteSpace(x)).DefaultIfEmpty(string.Empty).Aggregate((current, next) => current + Environment.NewLine + next);
        }

        /// <summary>
        /// Forces a re-validation of the IsValid property. This can be used to force the <see cref="IsValid"/> property
        /// to refresh.
        /// </summary>
        public void ForceValidationRefresh()
        {
            //just raising the change notification will force the validator to revaluate the IsValid property for the current property
            RaisePropertyChanged(IS_VALID_PROPERTY_NAME);
        }

        /// <summary>
        /// Raises the PropertyChangedEvent for the specified property
        /// </summary>
        /// <param name="propertyName">Property that changed</param>
        protected virtual void RaisePropertyChanged(string propertyName = null)
        {
            // The handler is copied first, so a subscriber leaving between the check and the call
            // cannot cause a null invocation.
            var ev = PropertyChanged;
            if (ev != null)
            {
                ev(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
