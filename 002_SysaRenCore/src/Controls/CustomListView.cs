/*
 * Turns row taps into a command call. On selection, the item is copied to CustomSelectedItem,
 * ItemClickCommand runs with it, and SelectedItem is cleared so the same row can be tapped again.
 * Both bindable properties bind TwoWay by default. ForceNativeTableUpdate only raises
 * ViewCellSizeChangedEvent for its subscribers.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SysaRen.Core.Controls
{
    public class CustomListView : ListView
    {

        #region Constructors

        /// <summary>
        /// RecycleElement caching reuses row cells as items scroll.
        /// </summary>
        public CustomListView()
            : base(ListViewCachingStrategy.RecycleElement)
        {
            ItemSelected += CustomListView_ItemSelected;
            PropertyChanged += CustomListView_PropertyChanged;
        }

        private void CustomListView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        public CustomListView(ListViewCachingStrategy listViewCachingStrategy)
            :
            base(listViewCachingStrategy)
        {
            ItemSelected += CustomListView_ItemSelected;
        }

        #endregion

        #region Properties

        public static BindableProperty ItemClickCommandProperty = BindableProperty.Create("ItemClickCommand", typeof(ICommand), typeof(CustomListView), null, BindingMode.TwoWay);
        public ICommand ItemClickCommand
        {
            get
            {
                return (ICommand)GetValue(ItemClickCommandProperty);
            }
            set
            {
                SetValue(ItemClickCommandProperty, value);
            }
        }


        public static BindableProperty CustomSelectedItemProperty = BindableProperty.Create("CustomSelectedItem", typeof(object), typeof(CustomListView), null, BindingMode.TwoWay);
        public object CustomSelectedItem {
            get { return GetValue(CustomSelectedItemProperty); }
            set { SetValue(CustomSelectedItemProperty, value); }
        }

        #endregion


        #region Events

        public event Action ViewCellSizeChangedEvent;

        #endregion

        #region Methods

        /// <summary>
        /// Clearing SelectedItem at the end raises ItemSelected again with a null item; the null
        /// check makes that second call do nothing.
        /// </summary>
        private void CustomListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (SelectedItem != null)
            {
                CustomSelectedItem = SelectedItem;
                // A null command is skipped, but CustomSelectedItem is still updated.
                if (ItemClickCommand != null)
                    ItemClickCommand.Execute(CustomSelectedItem);
                SelectedItem = null;
            }

        }

        /// <summary>
        /// Raises the event with no arguments; with no handler attached nothing happens.
        /// </summary>
        public void ForceNativeTableUpdate()
        {
            ViewCellSizeChangedEvent?.Invoke();
        }
        #endregion
    }
}
