/*
 * Holds fixed sample rows for two grids: a shop list of name, price and description, and an editor
 * list of name, visibility and enabled state. Each Items collection is filled once per view model
 * instance. Its property is get-only, so bindings always see the same collection object. The row
 * classes raise change notifications through their setters, while their constructors set the
 * fields directly, so building a row raises no notifications.
 */
using System.Collections.ObjectModel;
using dorviRo.Utilities;
using System.Windows;

namespace dorviRo.ViewModels.DataGrids
{
    public class DataGridViewModel
    {
        public ObservableCollection<ShopItem> Items { get; } = new ObservableCollection<ShopItem>()
        {
            new ShopItem("Xbox one",        399.99,    "The old black xbox one from 2013"),
            new ShopItem("PS4",             499.99,    "The ps4"),
            new ShopItem("AGM-183 ARRW",    1.575E+07, "A toy for the kids")
        };
    }

    /// <summary>
    /// Its three rows cover the three Visibility values, and only the visible row is enabled.
    /// </summary>
    public class EditorGridViewModel
    {
        public ObservableCollection<EditorItem> Items { get; } = new ObservableCollection<EditorItem>()
        {
            new EditorItem("Item 1", Visibility.Collapsed, false),
            new EditorItem("Item 2", Visibility.Hidden, false),
            new EditorItem("Item 3", Visibility.Visible, true),
        };
    }

    public class EditorItem : BaseViewModel
    {
        private string name;
        private Visibility visibility;
        private bool isEnabled;

        public string Name
        {
            get => name;
            set => this.RaisePropertyChanged(ref name, value);
        }
        public Visibility Visibility
        {
            get => visibility;
            set => this.RaisePropertyChanged(ref visibility, value);
        }
        public bool IsEnabled
        {
            get => isEnabled;
            set => this.RaisePropertyChanged(ref isEnabled, value);
        }

        public EditorItem() { }

        /// <summary>
        /// The fields are assigned directly, not through the properties, so no change events fire
        /// while the row is built.
        /// </summary>
        public EditorItem(string name, Visibility visibility, bool isEnabled)
        {
            this.name = name;
            this.visibility = visibility;
            this.isEnabled = isEnabled;
        }
    }

    public class ShopItem : BaseViewModel
    {
        private string name;
        private double price;
        private string description;

        public string Name
        {
            get => name;
            set => this.RaisePropertyChanged(ref name, value);
        }
        public double Price
        {
            get => price;
            set => this.RaisePropertyChanged(ref price, value);
        }       
        public string Description
        {
            get => description;
            set => this.RaisePropertyChanged(ref description, value);
        }

        public ShopItem() { }

        /// <summary>
        /// As in EditorItem, the fields are set directly, so the initial values raise no
        /// PropertyChanged events.
        /// </summary>
        public ShopItem(string name, double price, string description)
        {
            this.name = name;
            this.price = price;
            this.description = description;
        }
    }
}
