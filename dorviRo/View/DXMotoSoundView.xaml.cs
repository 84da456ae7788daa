/*
 * Draws a fixed diagram of sound states on a canvas and turns clicks and file drops on it into
 * events for the host. The constructor builds every node, transition arrow, check box and guide
 * line in code, with positions worked out from three sizes. Each node and transition is also
 * stored in one of two dictionaries keyed by its Key. CurrentItem holds the one selected item:
 * clicks and drops go through switchItem to move the selection, then raise ItemClick or DragEvent.
 * Clicks on the check box are forwarded through SpeedClick.
 */
using DorteLor;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfCustomControlLibrary;

namespace dorviRo.View
{
    /// <summary>
    /// DXMotosoundView.xaml 的交互逻辑
    /// </summary>
    public partial class DXMotoSoundView : DXBaseView
    {
        /// <summary>
        /// 当前点击的组件
        /// </summary>
        public CustomControl CurrentItem;

        /// <summary>
        /// 点击组件时的回调事件
        /// </summary>
        public event EventHandler ItemClick;

        /// <summary>
        /// Raised after a drop on any node or transition, once it is selected. The dropped file
        /// list goes in the sender slot and null in the second argument.
        /// </summary>
        public event CallBackEvent DragEvent;

        /// <summary>
        /// 存放state的字典
        /// </summary>
        public Hashtable stateItems = new Hashtable();

        /// <summary>
        /// 存放transition的字典
        /// </summary>
        public Hashtable transitionItems = new Hashtable();

        /// <summary>
        /// All positions come from three sizes: stateWidth 80 for a node, transitionWidth 100 for
        /// the gap between nodes, and defaultOffset 50 as the outer margin. One column step is
        /// therefore 80 + 100 = 180. Every item is added to the canvas and to its dictionary, and
        /// Hashtable.Add throws on a repeated key, so all keys must stay distinct.
        /// </summary>
        public DXMotoSoundView()
        {
            InitializeComponent();
            float stateWidth = 80f;
            float transitionWidth = 100f;
            float defaultOffset = 50f;
            // 50 + 160 + 200 = 410 is the left edge of the top row and of the C bar.
            float firstOffset = (float)(defaultOffset + stateWidth * 2 + transitionWidth * 2);
            string[] states = new string[]
            {
                "A1","A2","A3","A4","A5","A6","A7","A8","A9",
            };
            // Top row: A(i+1) sits at x 410 + 180·i and y 50, so A1 is at 410 and A9 at 1850. Its
            // label adds i + 1 to the resource text.
            for (int i = 0; i < states.Length; i++)
            {
                string state = states[i];
                DXState stateItem = new DXState
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = state,
                    Text = (Application.Current.FindResource("加速度级") as string) + (i + 1).ToString(),
                    Margin = new Thickness(firstOffset + (stateWidth + transitionWidth) * i, defaultOffset, 0, 0)
                };
                stateItem.Drop += State_Drop;
                myCanvas.Children.Add(stateItem);
                stateItems.Add(state, stateItem);
            }
            
            //stop
            float secondOffset = (float)(defaultOffset + transitionWidth + stateWidth);
            // secondOffset = 50 + 100 + 80 = 230 is the y of the middle row. The stop node M sits
            // at its far left, at x 50. M gets no Drop handler and is never put in stateItems, so
            // it cannot be looked up by key.
            DXState stop = new DXState
            {
                AllowDrop = false,
                Key = "M",
                Text = TryFindResource("停止") as string,
                Margin = new Thickness(defaultOffset, secondOffset, 0, 0)
            };
            myCanvas.Children.Add(stop);
            // C spans 180·8 + 80 = 1520 from x 410, ending at 1930, the right edge of A9's column.
            // Its top is at y 410, one gap below the middle row.
            DXState stateConstant = new DXState
            {
                HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                Key = "C",
                Text = this.TryFindResource("减速") as string,
                Width = (stateWidth + transitionWidth) * 8 + stateWidth,
                Margin = new Thickness(firstOffset, defaultOffset + stateWidth * 2 + transitionWidth * 2, 0, 0)
            };
            stateConstant.Drop += State_Drop;
            myCanvas.Children.Add(stateConstant);
            stateItems.Add(stateConstant.Key, stateConstant);

            states = new string[]
            {
                "S","D1","D2","D3","D4","D5","D6","D7","D8","D9",
            };
            // Middle row: S at i = 0 is at x 230, and D_i is at 230 + 180·i. D1 (410) therefore
            // lines up under A1 and D9 (1850) under A9. The label uses i itself, so D1 shows 1.
            for (int i = 0; i < states.Length; i++)
            {
                string state = states[i];
                DXState stateItem = new DXState
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = state,
                    Text = state == "S" ? this.TryFindResource("怠速") as string : (TryFindResource("速度级") as string) + i.ToString(),
                    Margin = new Thickness(secondOffset + (stateWidth + transitionWidth) * i, secondOffset, 0, 0)
                };
                stateItem.Drop += State_Drop;
                myCanvas.Children.Add(stateItem);
                stateItems.Add(state, stateItem);
            }

            // Placed at (310, 210), between S and the top row's left end.
            SpeedCheckBox = new CheckBox();
            SpeedCheckBox.Content = TryFindResource("等待转速提升");
            SpeedCheckBox.Margin = new Thickness(defaultOffset + stateWidth * 2 + transitionWidth, defaultOffset + stateWidth * 2, 0, 0);
            SpeedCheckBox.Click += SpeedCheckBox_Click;
            myCanvas.Children.Add(SpeedCheckBox);
            string[] otherTransitionsUpFirst = new string[]
            {
                "A12","A23","A34","A45","A56","A67","A78","A89"
            };
            string[] otherTransitionsDownFirst = new string[]
            {
                "A21","A32","A43","A54","A65","A76","A87","A98"
            };
            // 50 + 240 + 200 = 490 is the right edge of A1 (410 + 80). Pair j fills the 100-wide
            // gap between A(j+1) and A(j+2). The forward arrow is at y 50 and the reverse one half
            // a node (40) lower, so the two stack to one node height.
            float transitionsWidth = (float)(defaultOffset + stateWidth * 3 + transitionWidth * 2);

            for (int j = 0; j < otherTransitionsUpFirst.Length; j++)
            {
                string transition = otherTransitionsUpFirst[j];
                DXTransition transitionItem = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transition,
                    Direction = TransitionDirection.LeftToRight,
                    Margin = new Thickness(transitionsWidth + (stateWidth + transitionWidth) * j, defaultOffset, 0, 0),
                    Width = transitionWidth,
                    Height = stateWidth * 0.5
                };
                transitionItem.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItem);
                transitionItems.Add(transition, transitionItem);
                string transitionReverse = otherTransitionsDownFirst[j];
                DXTransition transitionItemReverse = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transitionReverse,
                    Direction = TransitionDirection.RightToLeft,
                    Margin = new Thickness(transitionsWidth + (stateWidth + transitionWidth) * j, defaultOffset + transitionItem.Height, 0, 0),
                    Width = transitionWidth,
                    Height = stateWidth * 0.5
                };
                transitionItemReverse.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItemReverse);
                transitionItems.Add(transitionReverse, transitionItemReverse);
            }

            string[] stopTransitionUpFirst = new string[]
            {
                "DA1","DA2","DA3","DA4","DA5","DA6","DA7","DA8","DA9",
            };
            string[] stopTransitionDownFirst = new string[]
            {
                "AD1","AD2","AD3","AD4","AD5","AD6","AD7","AD8","AD9",
            };
            // These vertical pairs start at x 410 + 180·i, under A(i+1). They run from y 130, the
            // bottom of the top row, down 100 to y 230, the middle row. The reverse arrow is
            // offset 40 to the right, so each pair spans one node width.
            float stopWidth = (float)(defaultOffset + stateWidth * 2 + transitionWidth * 2);
            for (int i = 0; i < stopTransitionUpFirst.Length; i++)
            {
                string transition = stopTransitionUpFirst[i];
                DXTransition transitionItem = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transition,
                    Direction = TransitionDirection.TopToBottom,
                    Margin = new Thickness(stopWidth + (stateWidth + transitionWidth) * i, defaultOffset + stateWidth, 0, 0),
                    Width = stateWidth * 0.5,
                    Height = transitionWidth
                };
                transitionItem.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItem);
                transitionItems.Add(transition, transitionItem);
                string transitionReverse = stopTransitionDownFirst[i];
                DXTransition transitionItemReverse = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transitionReverse,
                    Direction = TransitionDirection.BottomToTop,
                    Margin = new Thickness(transitionItem.Margin.Left + transitionItem.Width, transitionItem.Margin.Top, 0, 0),
                    Width = stateWidth * 0.5,
                    Height = transitionWidth
                };
                transitionItemReverse.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItemReverse);
                transitionItems.Add(transitionReverse, transitionItemReverse);
            }

            string[] stopTransitionRightUpFirst = new string[]
            {
                "MS","SD","D12","D23","D34","D45","D56","D67","D78","D89"
            };
            string[] stopTransitionRightDownFirst = new string[]
            {
                "SM","DS","D21","D32","D43","D54","D65","D76","D87","D98"
            };
            // sXOffset 130 is one node width right of the stop node's x 50. Pair i starts there
            // plus 180·i: MS bridges 130–230 into S, SD starts at 310, D12 at 490, and so on. Each
            // reverse arrow is drawn 40 below its forward one.
            float sXOffset = defaultOffset + stateWidth;
            for (int i = 0; i < stopTransitionRightUpFirst.Length; i++)
            {
                string transition = stopTransitionRightUpFirst[i];
                DXTransition transitionItem = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transition,
                    Direction = TransitionDirection.LeftToRight,
                    Margin = new Thickness(sXOffset + (stateWidth + transitionWidth) * i, secondOffset, 0, 0),
                    Width = transitionWidth,
                    Height = stateWidth * 0.5
                };
                transitionItem.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItem);
                transitionItems.Add(transition, transitionItem);
                string transitionReverse = stopTransitionRightDownFirst[i];
                DXTransition transitionItemReverse = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transitionReverse,
                    Direction = TransitionDirection.RightToLeft,
                    Margin = new Thickness(transitionItem.Margin.Left, transitionItem.Margin.Top + transitionItem.Height, 0, 0),
                    Width = transitionWidth,
                    Height = stateWidth * 0.5
                };
                transitionItemReverse.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItemReverse);
                transitionItems.Add(transitionReverse, transitionItemReverse);
            }

            //------CV
            string[] cvTransitionUpFirst = new string[]
            {
                "CD1","CD2","CD3","CD4","CD5","CD6","CD7","CD8","CD9",
            };
            string[] cvTransitionDownFirst = new string[]
            {
                "DC1","DC2","DC3","DC4","DC5","DC6","DC7","DC8","DC9",
            };
            // These pairs run from y 310, the bottom of the middle row, to y 410, the top of C,
            // under each D column. The loop count is taken from stopTransitionUpFirst, which also
            // has nine entries.
            for (int i = 0; i < stopTransitionUpFirst.Length; i++)
            {
                string transition = cvTransitionUpFirst[i];
                DXTransition transitionItem = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transition,
                    Direction = TransitionDirection.TopToBottom,
                    Margin = new Thickness(firstOffset + (stateWidth + transitionWidth) * i, defaultOffset + stateWidth * 2 + transitionWidth, 0, 0),
                    Width = stateWidth * 0.5,
                    Height = transitionWidth
                };
                transitionItem.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItem);
                transitionItems.Add(transition, transitionItem);
                //inverse
                string transitionReverse = cvTransitionDownFirst[i];
                DXTransition transitionItemReverse = new DXTransition
                {
                    HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                    Key = transitionReverse,
                    Direction = TransitionDirection.BottomToTop,
                    Margin = new Thickness(transitionItem.Margin.Left + transitionItem.Width, transitionItem.Margin.Top, 0, 0),
                    Width = stateWidth * 0.5,
                    Height = transitionWidth
                };
                transitionItemReverse.Drop += Transition_Drop;
                myCanvas.Children.Add(transitionItemReverse);
                transitionItems.Add(transitionReverse, transitionItemReverse);
            }

            // The only diagonal transition, a square half a node wide. Its position is set below,
            // once its size is known.
            DXTransition stopTransitionLeftDown = new DXTransition
            {
                HighlightBackground = this.FindResource("Node.Pressed.IsChecked.Background") as SolidColorBrush,
                Key = "CS",
                Direction = TransitionDirection.TopLeftToBottomRight,
                Width = stateWidth * 0.5,
                Height = stateWidth * 0.5
            };
            // CS is placed one gap right of and below the stop node, centred on the stop node's
            // size. cy subtracts the width, which equals the height since CS is square. For an
            // 80×80 stop node: cx = 50 + 80 + 100 + 20 = 250 and cy = 230 + 80 + 100 + 20 = 430.
            float cx = (float)(stop.Margin.Left + stop.Width + transitionWidth + (stop.Width - stopTransitionLeftDown.Width) * 0.5);
            float cy = (float)(stop.Margin.Top + stop.Height + transitionWidth + (stop.Height - stopTransitionLeftDown.Width) * 0.5);
            stopTransitionLeftDown.Margin = new Thickness(cx, cy, 0, 0);
            stopTransitionLeftDown.Drop += Transition_Drop;
            myCanvas.Children.Add(stopTransitionLeftDown);
            transitionItems.Add(stopTransitionLeftDown.Key, stopTransitionLeftDown);
            //cv
            Line vLine = new Line();
            // x 270 is the centre of S's column (230 + 40). The line runs from S's bottom at y 310
            // down to y 430.
            vLine.X1 = defaultOffset + stateWidth * 0.5 + stateWidth + transitionWidth;
            vLine.Y1 = defaultOffset + stateWidth * 2 + transitionWidth;
            vLine.X2 = vLine.X1;
            vLine.Y2 = vLine.Y1 + transitionWidth + stateWidth * 0.25;
            vLine.Stroke = Brushes.DarkGray;
            // These two 5-unit strokes from the top end of the vertical line form an arrowhead
            // pointing up at S.
            Line topLine = new Line();
            topLine.X1 = vLine.X1;
            topLine.Y1 = vLine.Y1;
            topLine.X2 = vLine.X1 - 5;
            topLine.Y2 = topLine.Y1 + 5;
            topLine.Stroke = Brushes.DarkGray;
            Line bottomLine = new Line();
            bottomLine.X1 = vLine.X1;
            bottomLine.Y1 = vLine.Y1;
            bottomLine.X2 = vLine.X1 + 5;
            bottomLine.Y2 = topLine.Y2;
            bottomLine.Stroke = Brushes.DarkGray;
            myCanvas.Children.Add(vLine);
            myCanvas.Children.Add(topLine);
            myCanvas.Children.Add(bottomLine);
            // Horizontal guide at y 450 from x 290 to x 410, the left edge of C. With an 80×80
            // stop node, the CS square (250–290, 430–470) fills the corner between this line and
            // the vertical one.
            Line hLine = new Line();
            hLine.X1 = vLine.X1 + stateWidth * 0.25;
            hLine.Y1 = vLine.Y2 + stateWidth * 0.25;
            hLine.X2 = hLine.X1 + transitionWidth + stateWidth * 0.25;
            hLine.Y2 = hLine.Y1;
            hLine.Stroke = Brushes.DarkGray;
            myCanvas.Children.Add(hLine);

            // S starts selected. ItemClick is not raised for this initial choice.
            CurrentItem = stateItems["S"] as CustomControl;
            CurrentItem.IsSelected = true;
        }

        /// <summary>
        /// Forwards the check box as sender with null arguments. Handlers read the checked state
        /// from SpeedCheckBox itself.
        /// </summary>
        private void SpeedCheckBox_Click(object sender, RoutedEventArgs e)
        {
            SpeedClick?.Invoke(sender, null);
        }

        public CheckBox SpeedCheckBox;
        public event EventHandler SpeedClick;

        #region----------------------------对事件的处理----------------------------
        /// <summary>
        /// The drop first moves the selection to the dropped-on transition, so DragEvent handlers
        /// can read the target from CurrentItem.
        /// </summary>
        private void Transition_Drop(object sender, DragEventArgs e)
        {
            //配置数据
            switchItem(sender);
            DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), null);
        }

        private void State_Drop(object sender, DragEventArgs e)
        {
            //配置数据
            switchItem(sender);
            DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), null);
        }

        /// <summary>
        /// Clears the old selection before marking the new one, so at most one item is highlighted.
        /// sender is expected to be a CustomControl.
        /// </summary>
        private void switchItem(object sender)
        {
            var customControl = sender as CustomControl;
            if (CurrentItem != null)
            {
                CurrentItem.IsSelected = false;
            }

            customControl.IsSelected = true;
            CurrentItem = customControl;
        }

        /// <summary>
        /// e.Source is used instead of sender because sender is the canvas. Clicks on the
        /// background, the lines or the check box give null and are ignored. Unlike drops, a click
        /// also raises ItemClick.
        /// </summary>
        private void myCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var hitControl = e.Source as CustomControl;
            //这里表示停止状态下，按键是被禁用的
            if (hitControl == null || hitControl.Key == "M")
            {
                return;
            }
            switchItem(hitControl);
            //回调，主要要目的是，显示指定的UI界面
            ItemClick?.Invoke(hitControl, null);
        }
        #endregion
    }
}
