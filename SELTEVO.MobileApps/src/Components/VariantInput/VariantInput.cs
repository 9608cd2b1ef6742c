/*
 * Creates the input control for one report parameter each time BindingContext changes. A
 * ReportParameterViewModel gets an editor chosen by its Type; any other context clears the
 * content. Each editor binds by path to one typed property of the view model. It inherits the
 * parameter as its BindingContext, so edits go straight back into that view model.
 */
using SELTEVO.MobileApps.Components.Convertors;
using SELTEVO.MobileApps.ViewModels.IntelligentSystem;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components.VariantInput
{
    /// <summary>
    /// The editor for one report parameter (the ReportParameterViewModel in BindingContext), chosen
    /// by its Type.
    /// </summary>
    public class VariantInput : ContentView
    {
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Rebuilt on every context change, so a reused view gets an editor for the new
            // parameter's type, not the old one.
            Content = BindingContext is ReportParameterViewModel parameter ? CreateEditor(parameter.Type) : null;
        }

        private static View CreateEditor(ReportParameterTypes type)
        {
            switch (type)
            {
                case ReportParameterTypes.Date:
                    var date = new DatePicker();
                    date.SetBinding(DatePicker.DateProperty, nameof(ReportParameterViewModel.AsDateTime));
                    return date;

                case ReportParameterTypes.Integer:
                    var integer = new Entry { Keyboard = Keyboard.Numeric };
                    // NIntegerConvertor turns empty or invalid text into null rather than failing
                    // the binding: "" gives null, "42" gives 42.
                    integer.SetBinding(Entry.TextProperty, nameof(ReportParameterViewModel.AsInt), converter: new NIntegerConvertor());
                    return integer;

                case ReportParameterTypes.Float:
                    var number = new Entry { Keyboard = Keyboard.Numeric };
                    // Unlike the Integer case, no converter is set, so the text is converted to
                    // AsFloat's type by the binding's default conversion.
                    number.SetBinding(Entry.TextProperty, nameof(ReportParameterViewModel.AsFloat));
                    return number;

                case ReportParameterTypes.String:
                    var text = new Entry();
                    text.SetBinding(Entry.TextProperty, nameof(ReportParameterViewModel.AsString));
                    return text;

                case ReportParameterTypes.Boolean:
                    var check = new CheckBox();
                    check.SetBinding(CheckBox.IsCheckedProperty, nameof(ReportParameterViewModel.AsBoolean));
                    return check;

                case ReportParameterTypes.MetterPoints:
                    var points = new StackLayout();
                    points.SetBinding(BindableLayout.ItemsSourceProperty, nameof(ReportParameterViewModel.MetterPointsValue));
                    // Each item of MetterPointsValue gets one horizontal row: a check box bound to
                    // the item's Selected, then its Caption. These bindings resolve against the
                    // item, not the parameter.
                    BindableLayout.SetItemTemplate(points, new DataTemplate(() =>
                    {
                        var selected = new CheckBox();
                        selected.SetBinding(CheckBox.IsCheckedProperty, nameof(ReportParameterMetterPointView.Selected));
                        var caption = new Label { VerticalOptions = LayoutOptions.Center };
                        caption.SetBinding(Label.TextProperty, nameof(ReportParameterMetterPointView.Caption));
                        return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { selected, caption } };
                    }));
                    return points;
            }
            // Any Type without a case falls through to null, leaving the view empty.
            return null;
        }
    }
}
