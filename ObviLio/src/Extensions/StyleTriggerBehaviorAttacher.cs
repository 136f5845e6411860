/*
 * Lets a Style attach Interactivity behaviors and triggers through two attached properties that
 * hold plain lists. When either property receives a new list, its change callback adds each item
 * to the collection that Interaction keeps for the target element.
 */
using System.Windows;
using System.Windows.Interactivity;
using TriggerBase = System.Windows.Interactivity.TriggerBase;
using TriggerCollection = System.Windows.Interactivity.TriggerCollection;
using System.Collections.Generic;

namespace ObviLio.Extensions
{
	public class StyleTriggerBehaviorAttacher
	{
		private const string BEHAVIORS_PROPERTY_NAME = "Behaviors";
		private const string TRIGGERS_PROPERTY_NAME = "Triggers";

		public static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached(
				BEHAVIORS_PROPERTY_NAME,
				typeof(BehaviorsList),
				typeof(StyleTriggerBehaviorAttacher),
				new UIPropertyMetadata(null, OnPropertyBehaviorsChanged));

		public static BehaviorsList GetBehaviors(DependencyObject obj)
		{
			return (BehaviorsList)obj.GetValue(BehaviorsProperty);
		}

		public static void SetBehaviors(DependencyObject obj, BehaviorsList value)
		{
			obj.SetValue(BehaviorsProperty, value);
		}

		public static readonly DependencyProperty TriggersProperty =
			DependencyProperty.RegisterAttached(
				TRIGGERS_PROPERTY_NAME,
				typeof(TriggersList),
				typeof(StyleTriggerBehaviorAttacher),
				new UIPropertyMetadata(null, OnPropertyTriggersChanged));

		public static TriggersList GetTriggers(DependencyObject obj)
		{
			return (TriggersList)obj.GetValue(TriggersProperty);
		}

		public static void SetTriggers(DependencyObject obj, TriggersList value)
		{
			obj.SetValue(TriggersProperty, value);
		}

		private static void OnPropertyBehaviorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BehaviorCollection behaviors = Interaction.GetBehaviors(d);
			BehaviorsList list = e.NewValue as BehaviorsList;

			// A null value, as when the property is cleared, adds nothing and leaves earlier
			// behaviors attached, and a new list adds to the existing behaviors rather than
			// replacing them.
			if (list != null)
			{
				foreach (Behavior behavior in list)
				{
					behaviors.Add(behavior);
				}
			}
		}

		private static void OnPropertyTriggersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			TriggerCollection triggers = Interaction.GetTriggers(d);
			TriggersList list = e.NewValue as TriggersList;

			// The same rule holds as for behaviors: items are appended to Interaction's triggers,
			// and none are removed when the value changes or becomes null.
			if (list != null)
			{
				foreach (TriggerBase trigger in list)
				{
					triggers.Add(trigger);
				}
			}
		}

	}

	/// <summary>
	/// These non-generic subclasses give XAML concrete list types to create as the attached
	/// property values.
	/// </summary>
	public class BehaviorsList : List<Behavior> { }
	public class TriggersList : List<TriggerBase> { }
}
