// Stand-in for the DLToolkit.Forms.Controls.FlowListView package (not served here): a Forms
// ListView whose rows hold FlowColumnCount items of FlowItemsSource, each cell made from
// FlowColumnTemplate; tapping one raises FlowItemTapped with that item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: (b, o, n) => ((FlowListView)b).MakeRows());

        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), propertyChanged: (b, o, n) => ((FlowListView)b).MakeRows());

        public int FlowColumnCount
        {
            get { return (int)GetValue(FlowColumnCountProperty); }
            set { SetValue(FlowColumnCountProperty, value); }
        }

        public IList FlowItemsSource
        {
            get { return (IList)GetValue(FlowItemsSourceProperty); }
            set { SetValue(FlowItemsSourceProperty, value); }
        }

        /// <summary>
        /// A plain property here, where the package makes it bindable, so it cannot be the target
        /// of a binding.
        /// </summary>
        public DataTemplate FlowColumnTemplate { get; set; }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() =>
            {
                var row = new Grid();
                var cell = new ViewCell { View = row };
                cell.BindingContextChanged += (sender, e) => FillRow(row, cell.BindingContext as IList);
                return cell;
            });
        }

        /// <summary>
        /// Rows are rebuilt only when FlowItemsSource or FlowColumnCount is replaced; items later
        /// added to or removed from the same collection do not show, unlike the package, which
        /// follows collection changes.
        /// </summary>
        void MakeRows()
        {
            int columns = Math.Max(FlowColumnCount, 1);
            ItemsSource = FlowItemsSource?.Cast<object>()
                .Select((item, index) => new { item, index })
                .GroupBy(x => x.index / columns, x => x.item)
                .Select(g => g.ToList())
                .ToList();
        }

        void FillRow(Grid row, IList items)
        {
            row.Children.Clear();
            row.ColumnDefinitions.Clear();
            if (items == null || FlowColumnTemplate == null)
                return;
            for (int column = 0; column < FlowColumnCount; column++)
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int column = 0; column < items.Count; column++)
            {
                object item = items[column];
                var view = (View)FlowColumnTemplate.CreateContent();
                view.BindingContext = item;
                var tap = new TapGestureRecognizer();
                tap.Tapped += (sender, e) => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(items, item));
                view.GestureRecognizers.Add(tap);
                row.Children.Add(view, column, 0);
            }
        }
    }
}
