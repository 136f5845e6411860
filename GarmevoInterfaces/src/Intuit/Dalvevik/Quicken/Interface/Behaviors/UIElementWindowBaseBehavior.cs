/*
 * Base for behaviors tied to the window hosting their element. Setting AssociatedWindow moves a
 * ResizeMode change listener from the old window to the new one, caches the new window's
 * HwndSource for derived classes and refreshes the cursor; the element then shows Arrow while the
 * window is NoResize and its captured original cursor otherwise.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace Intuit.Dalvevik.Quicken.Interface.Behaviors
{
	/// <summary>
	/// Holds utility methods and controls the display of the UIElements associated with them
	/// </summary>
	public abstract class UIElementWindowBaseBehavior : Behavior<FrameworkElement>
	{
		#region  Fields

		public static readonly DependencyProperty AssociatedWindowProperty = DependencyProperty.Register(
			"AssociatedWindow", 
			typeof(Window),
			typeof(UIElementWindowBaseBehavior),
			new PropertyMetadata(null, OnAssociatedWindowPropertyChanged)
			);

		/// <summary>
		/// HwndSource for the Window containing the associated UIElement
		/// </summary>
		protected HwndSource HwndSource;

		/// <summary>
		/// Set to the inherently bound Cursor of the associated Type if none is already specified.
		/// This Cursor is shown unless the Window cannot be resized.
		/// </summary>
		private Cursor _originalCursor;

		#endregion

		/// <summary>
		/// Imports the Win32 SendMessage function for derived behaviors; CharSet.Auto picks the
		/// ANSI or Unicode entry point for the platform.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		protected static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		public Window AssociatedWindow
		{
			get { return (Window) GetValue(AssociatedWindowProperty); }
			set { SetValue(AssociatedWindowProperty, value); }
		}

		public Cursor NonResizeCursor { get; set; }

		#region  Ctor

		protected UIElementWindowBaseBehavior()
		{
			NonResizeCursor = Cursors.Arrow;
		}

		#endregion

		private static void OnAssociatedWindowPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Despite its name this holds the new window, which behavior.AssociatedWindow also
			// returns by now; when it is null (window cleared) nothing is re-subscribed and
			// HwndSource keeps its previous value.
			var oldAssociatedWindow = e.NewValue as Visual;
			var behavior = sender as UIElementWindowBaseBehavior;

			if (e.OldValue != null && behavior != null)
			{
				var oldWindow = e.OldValue as Window;
				if (oldWindow != null)
					DependencyPropertyDescriptor.FromProperty(Window.ResizeModeProperty, typeof(Window)).RemoveValueChanged(oldWindow, behavior.OnWindowResizeModeChanged);
			}
			if (oldAssociatedWindow != null)
			{
				if (behavior != null)
				{
					DependencyPropertyDescriptor.FromProperty(Window.ResizeModeProperty, typeof(Window)).AddValueChanged(behavior.AssociatedWindow, behavior.OnWindowResizeModeChanged);
					// The cast yields null when the window has no HwndSource yet, for example
					// before it has been shown.
					behavior.HwndSource = PresentationSource.FromVisual(oldAssociatedWindow) as HwndSource;

					behavior.CheckResizeCursor();
				}
			}
		}
		#region Cursor
		private void CheckResizeCursor()
		{
			// Runs only once both the window and the element are present, so a window set before
			// the behavior attaches leaves the cursor alone until its ResizeMode next changes.
			if (AssociatedWindow == null || AssociatedObject == null)
				return;
			
			if(_originalCursor == null)
			{
				_originalCursor = AssociatedObject.Cursor;
			}

			AssociatedObject.Cursor = AssociatedWindow.ResizeMode == ResizeMode.NoResize
				? Cursors.Arrow
				: _originalCursor;
		}

		private void OnWindowResizeModeChanged(object sender, EventArgs eventArgs)
		{
			CheckResizeCursor();
		}
		#endregion
	}
}
