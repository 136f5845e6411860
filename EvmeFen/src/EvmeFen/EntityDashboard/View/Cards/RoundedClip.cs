/*
 * An attached property that clips an element to a rounded rectangle matching its current size. A
 * positive radius subscribes the element to SizeChanged so the clip follows each resize. A zero or
 * negative radius removes both the clip and the subscription.
 */
using System.Windows;
using System.Windows.Media;
using EvmeFen.EntityDashboard.Models;

namespace EvmeFen.EntityDashboard.View.Cards
{
	public static class RoundedClip
	{
		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.RegisterAttached("CornerRadius", typeof(double), typeof(RoundedClip),
				new PropertyMetadata(0.0, new PropertyChangedCallback(OnCornerRadiusChanged)));

		public static double GetCornerRadius(DependencyObject o)
		{
			return (double)o.GetValue(CornerRadiusProperty);
		}

		public static void SetCornerRadius(DependencyObject o, double value)
		{
			o.SetValue(CornerRadiusProperty, value);
		}

		static void OnCornerRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement fe = d as FrameworkElement;
			if (fe == null)
				return;

			// Unsubscribing first keeps repeated radius changes from attaching the handler more
			// than once. Removing a handler that was never added is harmless.
			fe.SizeChanged -= new SizeChangedEventHandler(OnSizeChanged);
			if ((double)e.NewValue > 0)
			{
				fe.SizeChanged += OnSizeChanged;
				UpdateClip(fe);
			}
			else
			{
				fe.Clip = null;
			}
		}

		static void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			UpdateClip(sender as FrameworkElement);
		}

		static void UpdateClip(FrameworkElement fe)
		{
			if (fe == null) return;
			double radius = GetCornerRadius(fe);
			// Before the first layout pass ActualWidth and ActualHeight are 0, so no clip is set
			// until the first SizeChanged event.
			if (radius <= 0 || fe.ActualWidth <= 0 || fe.ActualHeight <= 0)
			{
				fe.Clip = null;
				return;
			}
			// For example, a 200 by 100 element with radius 8 is clipped to Rect(0,0,200,100) with
			// both corner radii set to 8.
			fe.Clip = new RectangleGeometry(new Rect(0, 0, fe.ActualWidth, fe.ActualHeight), radius, radius);
		}
	}
}
