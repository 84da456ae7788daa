/*
 * Shows the slots from its DataContext in a list and raises SlotChanged when a double-click
 * selects an index other than SelectIndex, which it then stores.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace dorviRo.newSound;



/// <summary>
/// DXSlotTableControl.xaml 的交互逻辑
/// </summary>
public partial class DXSlotTableControl : UserControl
{
    public int SelectIndex = 0;
    public DXSlotTableControl()
    {
        InitializeComponent();
    }
    public event EventHandler SlotChanged;
    private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // SelectIndex starts at 0, so double-clicking the first item before any other raises
        // nothing.
        if (SlotListView.SelectedIndex == SelectIndex) return;
        SelectIndex = SlotListView.SelectedIndex;
        SlotChanged?.Invoke(this, null);

    }

    private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        SlotListView.ItemsSource = (IEnumerable)this.DataContext;
    }
}
