/*
 * Builds the row template for a list of files, with a tinted delete button beside each file name.
 * The button reaches the delete command and its own item through relative bindings, so deleting is
 * left to whatever binding context an enclosing ScrollView carries.
 */
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SELTEVO.MobileApps.ViewModels;
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Components;

namespace SELTEVO.MobileApps.Views
{
    public partial class AppealsView : ContentPage
    {
        private DataTemplate CreateFileTemplate()
        {
            // The factory runs once for each row, so every row gets its own button, label and
            // bindings.
            return new DataTemplate(() =>
            {
                var deleteButton = new ContentButton
                {
                    Padding = 2, BackgroundColor = Color.Transparent,
                    Content = new Frame
                    {
                        Margin = 0,
                        Padding = 2, BackgroundColor = Color.Transparent,
                        Content = new Image
                        {
                            Source = "delete.png",
                            Effects =
                            {
                                new TintImage {
                                    // The tint is read from the application Resources when each
                                    // row is built, so a missing "Danger" key fails at row
                                    // creation, not at page load.
                                    TintColor = (Color)Application.Current.Resources["Danger"]
                                }
                            }
                        }
                    }
                };
                // The command comes from the nearest ScrollView ancestor's BindingContext. Placing
                // this template outside a ScrollView whose context exposes DeleteFile leaves the
                // button without its command.
                deleteButton.SetBinding(ContentButton.CommandProperty, new Binding {
                    Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor,typeof(ScrollView)),
                    Path = "BindingContext.DeleteFile"});
                // The nearest Grid ancestor is the row Grid built below, and it inherits the row's
                // item as its BindingContext. That item is what the delete command receives.
                deleteButton.SetBinding(ContentButton.CommandParameterProperty, new Binding {
                    Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor,typeof(Grid)),
                    Path = "BindingContext" });

                var nameLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                // The button, added with no position, lands in column 0, row 0. The label is put
                // in column 1, which takes all width left after the fixed 40.
                return new Grid()
                {
                    ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 40 },
                    new ColumnDefinition { Width = new GridLength(1,GridUnitType.Star) }
                },
                    Children =
                {
                    deleteButton,
                    { nameLabel, 1, 0 }
                }
                };
            });
        }
    }
}
