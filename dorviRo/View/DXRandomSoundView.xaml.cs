/*
 * Builds a canvas of sixteen numbered state buttons in two rows of eight, plus a brake button
 * centred below them, and keeps one of them marked as selected. Clicks and file drops both go
 * through switchItem, which clears the previous CurrentItem and selects the new one. A click then
 * raises ItemClick with the control, while a drop raises DragEvent with the dropped file list.
 * stateItems lets callers find numbered buttons by key; the brake button is reachable only through
 * BreakItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXRandomSoundView.xaml 的交互逻辑
    /// </summary>
    public partial class DXRandomSoundView : DXBaseView
    {
        public event EventHandler ItemClick;
        /// <summary>
        /// Keys are the one-based button numbers as strings, "1" to "16"; the brake button is never
        /// added here.
        /// </summary>
        public System.Collections.Hashtable stateItems = new System.Collections.Hashtable();

        public WpfCustomControlLibrary.DXState BreakItem;
        public WpfCustomControlLibrary.CustomControl CurrentItem;

        public DXRandomSoundView()
        {
            InitializeComponent();
            float itemWidth = 50; //按钮间距
            float buttonSpace = 80; //按钮大小
            int lineNum = 8; //每行按钮数量
            //循环生成16个按钮
            for (int i = 0, n = 16; i < n; i++)
            {
                WpfCustomControlLibrary.DXState value = new WpfCustomControlLibrary.DXState();
                value.HighlightBackground = FindResource("Node.Pressed.IsChecked.Background") as System.Windows.Media.SolidColorBrush;
                string key = (i + 1).ToString();
                value.Key = key;
                value.Text = key;
                value.Width = buttonSpace;
                value.Height = buttonSpace;
                int yNum = i / lineNum; //行号
                int xNum = i % lineNum; //列号
                // itemWidth acts as the gap and buttonSpace as the side length, so each cell is
                // 130 wide; i = 9 gives row 1, column 1 and a margin of 180 left, 180 top.
                value.Margin = new Thickness(itemWidth + (itemWidth + buttonSpace) * xNum, itemWidth + yNum * (buttonSpace + itemWidth), 0, 0);
                value.Drop += State_Drop;
                myCanvas.Children.Add(value);
                stateItems.Add(key, value);
                // Runs on the last pass so the brake button can be placed from button 16's top
                // margin.
                if (i + 1 == n)
                {
                    BreakItem = new WpfCustomControlLibrary.DXState();
                    BreakItem.HighlightBackground = FindResource("Node.Pressed.IsChecked.Background") as System.Windows.Media.SolidColorBrush;
                    BreakItem.Text = Application.Current.FindResource("刹车") as string;
                    BreakItem.Width = buttonSpace;
                    BreakItem.Height = buttonSpace;
                    // Left is 4 × 130 − 15 = 505, which centres it under the 50 to 1040 row span;
                    // top is 180 + 80 + 50 = 310.
                    BreakItem.Margin = new Thickness((itemWidth + buttonSpace) * 4 - (buttonSpace - itemWidth) * 0.5, value.Margin.Top + value.Height + itemWidth, 0, 0);
                    BreakItem.Drop += State_Drop;
                    myCanvas.Children.Add(BreakItem);
                }
            }
            // Button 1 starts selected so CurrentItem is set before any click or drop.
            CurrentItem = stateItems["1"] as WpfCustomControlLibrary.CustomControl;
            CurrentItem.IsSelected = true;
        }

        /// <summary>
        /// 拖拽声音文件
        /// </summary>
        public event CallBackEvent DragEvent;
        private void State_Drop(object sender, DragEventArgs e)
        {
            switchItem(sender);
            // The sender passed to DragEvent is the dropped file data, not the button; handlers
            // find the target through CurrentItem.
            DragEvent?.Invoke(e.Data.GetData(System.Windows.DataFormats.FileDrop), null);
        }

        /// <summary>
        /// 鼠标单击事件
        /// </summary>
        private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on empty canvas or on elements that are not a CustomControl are ignored and
            // leave the selection unchanged.
            WpfCustomControlLibrary.CustomControl item = e.Source as WpfCustomControlLibrary.CustomControl;
            if (item == null)
            {
                return;
            }
            switchItem(item);
            ItemClick?.Invoke(item, null);
        }
        /// <summary>
        /// 切换选中项目
        /// </summary>
        private void switchItem(object sender)
        {
            WpfCustomControlLibrary.CustomControl item = sender as WpfCustomControlLibrary.CustomControl;
            if (CurrentItem != null)
            {
                CurrentItem.IsSelected = false;
            }
            item.IsSelected = true;
            CurrentItem = item;
        }
    }
}
