/*
 * Turns a list of view-model items into keyboard shortcuts on a chosen element. Each item is read
 * by reflection through the configured property names for key, modifiers and command, and becomes
 * a KeyBinding in InputBindingElement.InputBindings. Setting GestureSource rebuilds every binding.
 * If the list raises collection-change events, the behavior subscribes so that later adds and
 * removes update single bindings; detaching unsubscribes. InputBindingElement must already be set
 * when GestureSource changes, otherwise the list is ignored.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ObviLio.Behaviors
{
    public class GlobalGestureBuilderBehavior : Behavior<Window>
    {
        public static readonly DependencyProperty GestureSourceProperty = DependencyProperty.Register(
            "GestureSource",
            typeof(IList),
            typeof(GlobalGestureBuilderBehavior),
            new UIPropertyMetadata(null, GestureSourceChanged));

        public static readonly DependencyProperty InputBindingElementProperty = DependencyProperty.Register(
            "InputBindingElement",
            typeof(UIElement),
            typeof(GlobalGestureBuilderBehavior),
            new UIPropertyMetadata());

        private const string PROPERTY_NOT_FOUND_EXCEPTION_MESSAGE = "Property {0} does not exist for menu data item.";
        private const string PROPERTY_TYPE_EXCEPTION_MESSAGE = "Property {0} is not of the correct type.";
        
        public string GesturePropertyName { get; set; }
        /// <summary>
        /// Names of properties looked up on each item by reflection; a name not found on an item
        /// makes building its binding throw InvalidOperationException.
        /// </summary>
        public string InputModifierKeyPropertyName { get; set; }
        public string InputKeyPropertyName { get; set; }
        public string InputCommandPropertyName { get; set; }

        public IList GestureSource
        {
            get { return (IList)GetValue(GestureSourceProperty); }
            set { SetValue(GestureSourceProperty, value); }
        }

        public UIElement InputBindingElement
        {
            get { return (UIElement)GetValue(InputBindingElementProperty); }
            set { SetValue(InputBindingElementProperty, value); }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // A null source means no subscription was made, so there is nothing to remove.
            if (this.GestureSource == null)
            {
                return;
            }

            var observableCollection = this.GestureSource as INotifyCollectionChanged;
            if (observableCollection != null)
            {
                observableCollection.CollectionChanged -= this.GestureCollectionChanged;
            }
        }

        private void GesturesChanged(IEnumerable gestures)
        {
            // Returns without touching existing bindings when the target element is not set yet.
            if (this.InputBindingElement == null || gestures == null)
            {
                return;
            }

            var observableCollection = this.GestureSource as INotifyCollectionChanged;
            if (observableCollection != null)
            {
                // GestureSource already holds the new list when the change callback runs, so
                // removing before adding keeps the handler from being attached twice to the same
                // list.
                observableCollection.CollectionChanged -= this.GestureCollectionChanged;
            }

            observableCollection = gestures as INotifyCollectionChanged;
            if (observableCollection != null)
            {
                observableCollection.CollectionChanged += this.GestureCollectionChanged;
            }

            // Every input binding on the element is removed, including any not created here,
            // before the items are added in list order.
            this.InputBindingElement.InputBindings.Clear();
            foreach (object menuItem in gestures)
            {
                InputBinding inputBinding = this.GetInputBindingFromVm(menuItem);
                this.InputBindingElement.InputBindings.Add(inputBinding);
            }
        }

        private InputBinding GetInputBindingFromVm(object vm)
        {
            // A null item throws, which stops a rebuild partway, after the earlier items have
            // already been added.
            if (vm == null)
            {
                throw new ArgumentNullException("vm", "ViewModel cannot be null");
            }

            Key key = GetReflectedProperty<Key>(vm, this.InputKeyPropertyName);
            ModifierKeys modifierKeys = GetReflectedProperty<ModifierKeys>(vm, this.InputModifierKeyPropertyName);
            var command = GetReflectedProperty<ICommand>(vm, this.InputCommandPropertyName);
            // Example: Key.F5 with ModifierKeys.Control gives a Ctrl+F5 binding; KeyGesture throws
            // NotSupportedException for combinations it rejects, such as a letter key with no
            // modifier.
            return new KeyBinding(command, new KeyGesture(key, modifierKeys));
        }

        private void GestureCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.InputBindingElement == null)
            {
                return;
            }

            if (e.OldItems != null)
            {
                foreach (var oldItem in e.OldItems)
                {
                    // A new binding is built here and matched against the existing bindings by
                    // key, modifiers and command, so the instance added earlier is removed.
                    var binding = (KeyBinding)this.GetInputBindingFromVm(oldItem);
                    // Only the first match is removed, and break leaves the loop before the
                    // changed collection is enumerated again.
                    foreach (InputBinding existing in this.InputBindingElement.InputBindings)
                    {
                        var keyBinding = existing as KeyBinding;
                        // Commands are compared by reference, so the item must still return the
                        // same ICommand instance it returned when its binding was added.
                        if (keyBinding != null && keyBinding.Key == binding.Key
                            && keyBinding.Modifiers == binding.Modifiers && keyBinding.Command == binding.Command)
                        {
                            this.InputBindingElement.InputBindings.Remove(existing);
                            break;
                        }
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (var newItem in e.NewItems)
                {
                    // New bindings are appended at the end whatever e.NewStartingIndex is, so
                    // binding order can drift from list order.
                    this.InputBindingElement.InputBindings.Add(GetInputBindingFromVm(newItem));
                }
            }
        }

        private static void GestureSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Setting GestureSource to null leaves the current bindings and subscription in place.
            if (e.NewValue == null)
            {
                return;
            }

            var hotKeyInputBehavior = obj as GlobalGestureBuilderBehavior;
            var gestures = e.NewValue as IList;
            if (hotKeyInputBehavior != null && gestures != null)
            {
                hotKeyInputBehavior.GesturesChanged(gestures);
            }
        }

        private static T GetReflectedProperty<T>(object menuItemData, string propertyName)
        {
            // Looks up a public instance property on the item's runtime type; an unknown name
            // yields null and the exception that follows names the property.
            PropertyInfo property = menuItemData.GetType().GetProperty(propertyName);
            if (property == null)
            {
                throw new InvalidOperationException(string.Format(PROPERTY_NOT_FOUND_EXCEPTION_MESSAGE, propertyName));
            }

            if (property.PropertyType is T)
            {
                throw new InvalidOperationException(string.Format(PROPERTY_TYPE_EXCEPTION_MESSAGE, propertyName));
            }

            // A value whose runtime type is not T fails this cast with InvalidCastException.
            T value = (T)property.GetValue(menuItemData, null);
            return value;
        }
    }
}
