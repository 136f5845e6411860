/*
 * Base for WPF view models that combines property-change notification with IDataErrorInfo
 * validation, driven by a list of IPropertyValidator objects. Bindings query the indexer for each
 * property. The indexer runs that property's validators, keeps a private list of property names
 * that are in error, and returns their joined messages. Every change to that list raises
 * PropertyChanged for Error, so bindings re-read the summary of names. The list changes only when
 * the indexer is queried, so Error reflects the last check of each property.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using Garmevo.Interface.Validation;

namespace Garmevo.Interface.App
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Null until IsInDesignMode is first read, then holds the cached answer.
        /// </summary>
        private bool? _isInDesignMode;
        private const string PROPERTY_EXPRESSION_ARGUMENT_NAME = "propertyExpression";
        private readonly ObservableCollection<string> propertiesWithErrorsList;
        public ViewModelBase()
        {
            PropertyValidators = new ObservableCollection<IPropertyValidator>();
            propertiesWithErrorsList = new ObservableCollection<string>();
            this.propertiesWithErrorsList.CollectionChanged += OnPropertiesWithErrorsChanged;
        }

        public bool IsInDesignMode
        {
            get
            {
                // Reads the default metadata value of the designer's design-mode property for
                // FrameworkElement once and caches it, so later reads skip the descriptor lookup.
                if (!_isInDesignMode.HasValue)
                {
                    var prop = DesignerProperties.IsInDesignModeProperty;
                    _isInDesignMode = (bool)DependencyPropertyDescriptor
                        .FromProperty(prop, typeof(FrameworkElement))
                        .Metadata.DefaultValue;
                }

                return _isInDesignMode.Value;
            }
        }
        //raise property change by passing the name; with no name, the calling property's name
        public virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local keeps a handler removed by another thread between
            // the null check and the call from causing a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        //raise property change by passing the expression.
        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // The name is resolved only when there are subscribers, so a malformed expression
                // throws only then.
                var propertyName = GetPropertyName(propertyExpression);
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Accepts only a lambda whose body reads a property, e.g. () =&gt; Title yields "Title"; a
        /// field or method body throws ArgumentException.
        /// </summary>
        protected string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException(PROPERTY_EXPRESSION_ARGUMENT_NAME);

            var body = expression.Body as MemberExpression;
            if (body == null)
                throw new ArgumentException(PROPERTY_EXPRESSION_ARGUMENT_NAME);

            var property = body.Member as System.Reflection.PropertyInfo;

            if (property == null)
                throw new ArgumentException(PROPERTY_EXPRESSION_ARGUMENT_NAME);

            return property.Name;
        }

        public ObservableCollection<IPropertyValidator> PropertyValidators { get; private set; }

        private void OnPropertiesWithErrorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add to or removal from the error list invalidates the Error summary.
            this.RaisePropertyChanged("Error");

        }
        /// <summary>
        /// to handle field input validations .
        /// </summary>
        /// <param name="columnName">the field name .</param>
        /// <returns/>
        public string this[string columnName]
        {
            get
            {
                List<IPropertyValidator> listValidator =
                    PropertyValidators.Where(x => x.PropertyName == columnName).ToList();

                // A property with no validators counts as valid and is dropped from the error list
                // if it was there.
                if (listValidator.Count == 0)
                {
                    if (propertiesWithErrorsList.Contains(columnName))
                    {
                        propertiesWithErrorsList.Remove(columnName);
                    }

                    return string.Empty;
                }

                var hasError = listValidator.Any(x => x.IsValid == false);

                // Adding or removing only when the state changes avoids duplicate names and extra
                // Error notifications.
                if (hasError && !(propertiesWithErrorsList.Contains(columnName)))
                {
                    propertiesWithErrorsList.Add(columnName);

                }
                else if (!hasError && propertiesWithErrorsList.Contains(columnName))
                {
                    propertiesWithErrorsList.Remove(columnName);

                }


                // hasError guarantees at least one failing validator, so Aggregate without a seed
                // never gets an empty sequence; failures with messages A and B give A, a newline,
                // then B.
                return !hasError
                    ? string.Empty
                    : listValidator.Where(x => x.IsValid == false)
                        .Select(x => x.GetValidationError())
                        .Aggregate((current, next) => current + Environment.NewLine + next);
            }
        }

        public string Error
        {
            get
            {
                // The empty check is needed because Aggregate without a seed throws on an empty
                // list; the names Name and Age give "Name, Age".
                if (this.propertiesWithErrorsList.Count == 0)
                    return string.Empty;

                string error = this.propertiesWithErrorsList
                    .Aggregate((current, next) => current + ", " + next);

                return error;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
