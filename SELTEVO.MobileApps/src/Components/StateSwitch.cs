/*
 * Shows one of several views depending on State. Switch finds the first entry in Conditions whose
 * State equals State and shows its Content, or nothing if none matches. Switch runs when State
 * changes, on every change to the Conditions collection, and when an added condition's Content
 * changes. Because of this, conditions can be declared before or after State is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SELTEVO.MobileApps.Models;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// Shows the content of the condition whose State equals State.
    /// </summary>
    public class StateSwitch : ContentView
    {
        /// <summary>
        /// The default is Normal, so a fresh switch shows the Normal condition's content as soon as
        /// one is added.
        /// </summary>
        public static readonly BindableProperty StateProperty = BindableProperty.Create(
            nameof(State),
            typeof(States),
            typeof(StateSwitch),
            States.Normal,
            propertyChanged: (bindable, oldValue, newValue) => ((StateSwitch)bindable).Switch());

        public States State
        {
            get => (States)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        public IList<StateCondition> Conditions { get; }

        public StateSwitch()
        {
            var conditions = new ObservableCollection<StateCondition>();
            conditions.CollectionChanged += (sender, e) =>
            {
                // Subscribes each newly added condition, so a later change to its Content re-runs
                // Switch even when State stays the same.
                if (e.NewItems != null)
                    foreach (StateCondition condition in e.NewItems)
                        condition.PropertyChanged += (s, a) =>
                        {
                            if (a.PropertyName == StateCondition.ContentProperty.PropertyName)
                                Switch();
                        };
                Switch();
            };
            Conditions = conditions;
        }

        private void Switch()
        {
            // The first match wins, so with two conditions for one state the earlier one is shown.
            // With no match, content is null and the view empties.
            var content = Conditions?.FirstOrDefault(c => c.State == State)?.Content;
            if (Content != content)
                Content = content;
        }
    }
}
