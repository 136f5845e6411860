/*
 * Focuses a bound FocusElement when the host element raises Loaded. Attaching subscribes and
 * detaching unsubscribes, so the target is read at each load, and a null target leaves focus
 * unchanged.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Intuit.Dalvevik.Quicken.Interface.Behaviors
{
	/// <summary>
	/// Behavior that allows an IFocusable element to be focused when the associated UIElement is loaded.
	/// </summary>
	public class KeyboardFocusElementOnLoadedBehavior : Behavior<FrameworkElement>
	{
		#region Fields

		public static readonly DependencyProperty FocusElementProperty = DependencyProperty.Register(
			FocusElementPropertyName,
			typeof (IInputElement),
			typeof (KeyboardFocusElementOnLoadedBehavior),
			new PropertyMetadata()
			);


		/// <summary>
		/// As a const the name is fixed at compile time, so the Register call above can use it
		/// although it is declared later; a static readonly string here would still be null when
		/// Register ran.
		/// </summary>
		private const string FocusElementPropertyName = "FocusElement";


		#endregion

		#region Properties

		public IInputElement FocusElement
		{
			get { return (IInputElement) GetValue(FocusElementProperty); }
			set { SetValue(FocusElementProperty, value); }
		}

		#endregion

		#region Overriden Methods

		protected override void OnAttached()
		{
			base.OnAttached();

			AssociatedObject.Loaded += OnAssociatedElementLoaded;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			AssociatedObject.Loaded -= OnAssociatedElementLoaded;
		}

		private void OnAssociatedElementLoaded(object sender, RoutedEventArgs e)
		{
			if (FocusElement != null)
				Keyboard.Focus(FocusElement);
		}
		#endregion
	}
}
