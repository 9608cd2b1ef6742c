using SELTEVO.MobileApps.Models;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Components
{
    /// <summary>
    /// A grid that shows each cell of ItemsSourse through CellTemplate, one auto-sized grid row per
    /// table row; it is rebuilt whenever the table or the template changes.
    /// </summary>
    public class BindingGridView : Grid
    {
        public static readonly BindableProperty ItemsSourseProperty = BindableProperty.Create(
            nameof(ItemsSourse),
            typeof(ITable),
            typeof(BindingGridView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((BindingGridView)bindable).Fill());

        private DataTemplate cellTemplate;

        public ITable ItemsSourse
        {
            get => (ITable)GetValue(ItemsSourseProperty);
            set => SetValue(ItemsSourseProperty, value);
        }

        public DataTemplate CellTemplate
        {
            get => cellTemplate;
            set
            {
                cellTemplate = value;
                Fill();
            }
        }

        private void Fill()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            if (ItemsSourse == null || CellTemplate == null)
                return;

            for (int c = 0; c < ItemsSourse.ColumnsCount; c++)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Rows may be built anew on each read, so they are read once.
            var rows = ItemsSourse.Rows;
            for (int r = 0; r < rows.Count; r++)
            {
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                for (int c = 0; c < rows[r].Columns.Count; c++)
                {
                    var cell = (View)CellTemplate.CreateContent();
                    cell.BindingContext = rows[r].Columns[c];
                    Children.Add(cell, c, r);
                }
            }
        }
    }
}
