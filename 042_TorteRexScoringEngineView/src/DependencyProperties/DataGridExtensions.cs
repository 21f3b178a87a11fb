using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace TorteRex.ScoringEngine.View.DependencyProperties
{
    public static class DataGridExtensions
    {
        /// <summary>
        /// The default is true, but the callback runs only when the effective value changes. The
        /// default alone therefore attaches no handlers.
        /// </summary>
        public static readonly DependencyProperty AutoScrollToEndProperty =
      DependencyProperty.RegisterAttached("AutoScrollToEnd", typeof(bool),
      typeof(DataGridExtensions), new PropertyMetadata(true,
      new PropertyChangedCallback(OnAutoScrollToEndChange)));
        /// <summary>
        /// These hold strong references to each grid until its value is set to false. There is one
        /// handler pair per grid.
        /// </summary>
        private static readonly Dictionary<DataGrid, NotifyCollectionChangedEventHandler> _notifyCollectionChangedHandlerDictionary = new Dictionary<DataGrid, NotifyCollectionChangedEventHandler>();
        private static readonly Dictionary<DataGrid, DependencyPropertyChangedEventHandler> _dependencyPropertyChangedHandlerDictionary = new Dictionary<DataGrid, DependencyPropertyChangedEventHandler>();

        public static bool GetAutoScrollToEnd(DataGrid dataGrid)
        {
            return (bool)dataGrid.GetValue(AutoScrollToEndProperty);
        }

        public static void SetAutoScrollToEnd(DataGrid dataGrid, bool value)
        {
            dataGrid.SetValue(AutoScrollToEndProperty, value);
        }

        public static void OnAutoScrollToEndChange(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (!(d is DataGrid dataGrid))
                return;

            if ((bool)e.NewValue)
            {
                ScrollToEnd(dataGrid);
                // The delegate is kept so this same instance can be unsubscribed later.
                NotifyCollectionChangedEventHandler handler = (sender, notifyCollectionChangedEventArgs) => ScrollToEnd(dataGrid);
                _notifyCollectionChangedHandlerDictionary.Add(dataGrid, handler);
                ((INotifyCollectionChanged)dataGrid.Items).CollectionChanged += handler;
                // Rows added while the grid was hidden are skipped, so this scrolls once the grid
                // becomes visible again.
                DependencyPropertyChangedEventHandler dependencyPropertyChangedEventHandler = (sender, dependencyPropertyChangedEventArgs) => ScrollToEnd(dataGrid);
                _dependencyPropertyChangedHandlerDictionary.Add(dataGrid, dependencyPropertyChangedEventHandler);
                dataGrid.IsVisibleChanged += dependencyPropertyChangedEventHandler;
            }
            else
            {
                // Setting false without an earlier true finds nothing and returns.
                _notifyCollectionChangedHandlerDictionary.TryGetValue(dataGrid, out NotifyCollectionChangedEventHandler? notifyCollectionChangedEventHandler);
                if (notifyCollectionChangedEventHandler == null)
                    return;

                ((INotifyCollectionChanged)dataGrid.Items).CollectionChanged -= notifyCollectionChangedEventHandler;
                _notifyCollectionChangedHandlerDictionary.Remove(dataGrid);

                // Both handlers are added together, so normally both are present.
                _dependencyPropertyChangedHandlerDictionary.TryGetValue(dataGrid, out DependencyPropertyChangedEventHandler? dependencyPropertyChangedEventHandler);
                if (dependencyPropertyChangedEventHandler == null)
                    return;

                dataGrid.IsVisibleChanged -= dependencyPropertyChangedEventHandler;
                _dependencyPropertyChangedHandlerDictionary.Remove(dataGrid);
            }
        }

        private static void ScrollToEnd(DataGrid dataGrid)
        {
            if (!dataGrid.IsVisible)
                return;

            // An empty grid has no row to scroll to.
            if (dataGrid.Items.Count > 0)
                dataGrid.ScrollIntoView(dataGrid.Items[dataGrid.Items.Count - 1]);
        }

        public static readonly DependencyProperty ScrollToItemProperty =
      DependencyProperty.RegisterAttached("ScrollToItem", typeof(object),
      typeof(DataGridExtensions), new PropertyMetadata(null,
      new PropertyChangedCallback(OnScrollToItemChanged)));

        public static void SetScrollToItem(DependencyObject element, object value)
        {
            element.SetValue(ScrollToItemProperty, value);
        }

        public static object GetScrollToItem(DependencyObject element)
        {
            return element.GetValue(ScrollToItemProperty);
        }

        private static void OnScrollToItemChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Είναι κλεισμένο το SCROLL;
            if (System.Windows.Input.Keyboard.IsKeyToggled(System.Windows.Input.Key.Scroll))
                return;

            // Πρόκειται για DataGrid & έχουμε ορισμένη τιμή για το item;
            if (d is DataGrid dg && e.NewValue != null)
            {
                dg.ScrollIntoView(e.NewValue);
            }
        }
    }
}
