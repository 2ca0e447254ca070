// Stand-in for the NuGet package DLToolkit.Forms.Controls.FlowListView (not served here): a ListView
// that lays FlowItemsSource out in rows of FlowColumnCount cells, each cell made from
// FlowColumnTemplate and bound to its item; a tap on a cell raises FlowItemTapped with that item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        IList flowItemsSource;

        public FlowListView() : base(ListViewCachingStrategy.RetainElement)
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
        }

        public static void Init()
        {
        }

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public int FlowColumnCount { get; set; } = 1;

        public DataTemplate FlowColumnTemplate { get; set; }

        public IList FlowItemsSource
        {
            get => flowItemsSource;
            // Rows are grouped only when FlowItemsSource is set. In this stub, later changes to
            // the list or to FlowColumnCount are not shown, unlike the package, which regroups on
            // collection and column count changes.
            set
            {
                flowItemsSource = value;
                var items = value?.Cast<object>().ToList() ?? new List<object>();
                var columns = Math.Max(1, FlowColumnCount);
                ItemsSource = Enumerable.Range(0, (items.Count + columns - 1) / columns)
                    .Select(row => items.Skip(row * columns).Take(columns).ToList())
                    .ToList();
            }
        }

        class FlowRowCell : ViewCell
        {
            readonly FlowListView list;

            public FlowRowCell(FlowListView list)
            {
                this.list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var row = new Grid();
                var column = 0;
                foreach (var item in (BindingContext as IEnumerable<object>) ?? Enumerable.Empty<object>())
                {
                    var cell = (View)list.FlowColumnTemplate.CreateContent();
                    cell.BindingContext = item;
                    cell.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() => list.FlowItemTapped?.Invoke(list, new ItemTappedEventArgs(null, item, list.FlowItemsSource.IndexOf(item))))
                    });
                    Grid.SetColumn(cell, column++);
                    row.Children.Add(cell);
                }
                View = row;
            }
        }
    }
}
