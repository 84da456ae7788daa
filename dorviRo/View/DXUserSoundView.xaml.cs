/*
 * Builds a canvas of 28 selectable tiles keyed "1" to "28" in seven columns, plus three input
 * tiles in a row beneath them, and tracks one selected control in CurrentItem. Clicking or
 * dropping onto a tile first makes it current through switchItem, then raises ItemClick or
 * DragEvent. The constructor selects tile "1" last, so CurrentItem is set before any event
 * arrives.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfCustomControlLibrary;

namespace dorviRo.View
{
    public partial class DXUserSoundView : DXBaseView
    {
        public CustomControl CurrentItem;
        public DXState input1Item;
        public DXState input2Item;
        public DXState input3Item;
        public event EventHandler ItemClick;
        public event CallBackEvent DragEvent;
        /// <summary>
        /// Holds only the 28 grid tiles by Key; the input tiles reuse keys "1" to "3" but are kept
        /// in their own fields instead.
        /// </summary>
        public Hashtable stateItems = new Hashtable();
        public DXUserSoundView()
        {
            InitializeComponent();
            float size = 50;
            float stateSize = 80;
            int itemCount = 28;
            int colCount = 7;
            for(int i = 0; i < itemCount; i++)
            {
                DXState dXState = new DXState();
                dXState.HighlightBackground = (SolidColorBrush)this.FindResource("Node.Pressed.IsChecked.Background");
               dXState.Key =  (i + 1).ToString();
                dXState.Text = "F"+ dXState.Key;
                dXState.Width = stateSize;
                dXState.Height = stateSize;
                int row = i / colCount;
                int col = i % colCount;
                // Each cell is 80 wide plus a 50 gap, so a step is 130; for i = 8, row 1 and col 1
                // give Left = 50 + 130 = 180 and Top = 180.
                dXState.Margin =  new Thickness(size + (size + stateSize) * col, size + row * (stateSize + size), 0, 0);
                dXState.Drop += State_Drop;
                myCanvas.Children.Add(dXState);
                stateItems.Add(dXState.Key, dXState);
                // Inputs are made once, after the last tile, so their Top can follow it: tile 28
                // sits at Top 440, giving inputs Top 440 + 80 + 50 = 570.
                if (i + 1 == itemCount)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        DXState inputState = new DXState();

                        inputState.HighlightBackground = (SolidColorBrush)this.FindResource("Node.Pressed.IsChecked.Background");
                        string key = (j + 1).ToString();
                        inputState.Key = key;
                        inputState.Text = "Input" + key;
                        inputState.Width = stateSize;
                        inputState.Height = stateSize;
                        inputState.Drop += State_Drop;
                        // Left works out to 180, 440 and 700 for j = 0, 1, 2.
                        inputState.Margin = new Thickness((size + size + stateSize) * (j + 1) + j * stateSize, dXState.Margin.Top + dXState.Height + size, 0, 0);
                        myCanvas.Children.Add(inputState);
                        if (j == 0)
                        {
                            input1Item = inputState;
                        }
                        else if (j == 1)
                        {
                            input2Item = inputState;
                        }
                        else
                        {
                            input3Item = inputState;
                        }
                    }
                }
            }

            CurrentItem = (CustomControl)stateItems["1"];
            CurrentItem.IsSelected = true;
        }
        private void State_Drop(object sender, DragEventArgs e)
        {
            switchItem(sender);
            // The dropped file list is passed as the sender argument, after selection has moved to
            // the drop target.
            DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), null);
            
        }

        private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var sourceCustomControl = e.Source as CustomControl;
            switchItem(sourceCustomControl);
            // Handlers see the clicked control already stored in CurrentItem.
            ItemClick?.Invoke(sourceCustomControl, null);
        }

        private void switchItem(object sender)
        {
            CustomControl customControl = sender as CustomControl;
            // Clearing the old selection first keeps only one control selected at a time.
            if (CurrentItem != null)
            {
                CurrentItem.IsSelected = false;
            }
            customControl.IsSelected = true;
            CurrentItem = customControl;
        }
    }
}
