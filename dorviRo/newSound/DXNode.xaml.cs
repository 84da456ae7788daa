/*
 * A node box on a Canvas that can be dragged and resized, and that mirrors the size, position,
 * file state and name of the Sound_Node in its DataContext. The LocationX and LocationY properties
 * push their values into Canvas.Left and Canvas.Top. When the data context changes, two-way
 * bindings tie width, height and position back to the node, so drags and resizes are written to
 * it. A left press captures the mouse and selects the node. Moves shift the box while the mouse is
 * captured, and release ends the drag. Node_Sound_Test shows the play marker on the node whose ID
 * matches the test task's slot.
 */
using ObvoTia;
using DorteLor;
using DorteLor._80XX;
using dorviRo.newSound;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXNode.xaml 的交互逻辑
    /// </summary>
    public partial class DXNode : UserControl
    {
        /// <summary>
        /// Press point, in this control's own coordinates. The control moves by each applied
        /// offset, so the mouse position relative to it minus this point gives the motion since the
        /// last applied move, not since the press.
        /// </summary>
        Point MouseDownPoint;
        /// <summary>
        /// Last offset that was applied. MouseMove compares the new offset with it to decide
        /// whether the move is large enough to act on.
        /// </summary>
        Vector vector;

        #region X 属性
        /// <summary>
        /// The registered names are "LocationX" and "LocationY". The CLR properties LocationX and
        /// LocationY wrap these fields, and both default to 0.0.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("LocationX", typeof(double), typeof(DXNode), new PropertyMetadata(0.0, LocationXChanged));
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("LocationY", typeof(double), typeof(DXNode), new PropertyMetadata(0.0, LocationYChanged));

        public static readonly DependencyProperty SelectProperty =
            DependencyProperty.Register("Select", typeof(bool), typeof(DXNode), new PropertyMetadata(false, SelectChanged));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(DXNode), new PropertyMetadata(null, TextChanged));
        public static readonly DependencyProperty FileProperty =
           DependencyProperty.Register("File", typeof(bool), typeof(DXNode), new PropertyMetadata(false, FileChanged));


        //选中状态
        public event EventHandler Selected;
        public event EventHandler Dragging;

        /// <summary>
        /// Switches the background brush between the checked and static resources, depending on
        /// whether the File value is true.
        /// </summary>
        private static void FileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DXNode element)
            {
                var oldValue = (bool)e.OldValue;
                var newValue = (bool)e.NewValue;
                if (oldValue != newValue)
                {
                    //文件状态
                    element.BackGroundBorder.Background = (bool)e.NewValue ? (SolidColorBrush)element.TryFindResource("Node.Pressed.IsChecked.Background") : (SolidColorBrush)element.TryFindResource("Node.Static.Background");
                }
            }
        }
        /// <summary>
        /// Writes the value to the Canvas.Left attached property, so the position takes effect only
        /// when the parent is a Canvas.
        /// </summary>
        private static void LocationXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DXNode element)
            {
                var newValue = (double)e.NewValue;
                Canvas.SetLeft(element, newValue);
            }
        }

        private static void LocationYChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DXNode element)
            {
                var newValue = (double)e.NewValue;
                Canvas.SetTop(element, newValue);
            }
        }

        /// <summary>
        /// This callback and the Node_Name binding set in UserControl_DataContextChanged both write
        /// NameTextBlock.Text.
        /// </summary>
        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXNode element = d as DXNode;
            string Text = e.NewValue as string;
            element.NameTextBlock.Text = Text;
        }
        //选中状态
        private static void SelectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXNode element = d as DXNode;
            bool check = (bool)e.NewValue;
            element.SelectGrid.Visibility = check ? Visibility.Visible : Visibility.Hidden;
        }

        #endregion

        /// <summary>
        /// Casts DataContext on every read. It yields null when DataContext is null.
        /// </summary>
        Sound_Node soundN{
            get { return (Sound_Node)this.DataContext; }
        }

        public bool File
        {
            get { return (bool)this.GetValue(FileProperty); }
            set { this.SetValue(FileProperty, value); }
        }
        public bool Select
        {
            get { return (bool)this.GetValue(SelectProperty); }
            set { this.SetValue(SelectProperty, value); }
        }
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
        public double LocationX
        {
            get { return (double)this.GetValue(XProperty); }
            set { this.SetValue(XProperty, value); }
        }
        public double LocationY
        {
            get { return (double)this.GetValue(YProperty); }
            set { this.SetValue(YProperty, value); }
        }

        /// <summary>
        /// The three mouse handlers together form the drag: press captures the mouse, move
        /// repositions the box, release frees the mouse.
        /// </summary>
        public DXNode()
        {
            InitializeComponent();
            MouseLeftButtonDown += DXNode_MouseLeftButtonDown;
            MouseMove += DXNode_MouseMove;
            MouseLeftButtonUp += DXNode_MouseLeftButtonUp;
        }

        /// <summary>
        /// Each binding uses the node current at this moment as its Source, so the bindings are
        /// rebuilt for every new data context. Width, height, X and Y are two-way, so drags and
        /// resizes write Node_W, Node_H, Node_X and Node_Y back to the node. File only reads
        /// File_ID. NameTextBlock binds by path alone, so it resolves against its inherited
        /// DataContext.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Binding bindingWidth = new Binding("Node_W") { Source = soundN, Mode = BindingMode.TwoWay};
            Binding bindingHeight = new Binding("Node_H") { Source = soundN, Mode = BindingMode.TwoWay};
            Binding bindingNodeX = new Binding("Node_X") { Source = soundN,  Mode = BindingMode.TwoWay };
            Binding bindingNodeY = new Binding("Node_Y") { Source = soundN, Mode = BindingMode.TwoWay };
            Binding bindingFileID = new Binding("File_ID") { Source = soundN, Mode = BindingMode.OneWay };

            this.SetBinding(FileProperty, bindingFileID);
            this.SetBinding(WidthProperty, bindingWidth);
            this.SetBinding(HeightProperty, bindingHeight);
            this.SetBinding(XProperty, bindingNodeX);
            this.SetBinding(YProperty, bindingNodeY);
            this.NameTextBlock.SetBinding(TextBlock.TextProperty, "Node_Name");
        }

        /// <summary>
        /// Releasing capture ends the drag, because MouseMove only acts while IsMouseCaptured is
        /// true.
        /// </summary>
        private void DXNode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            this.Cursor = Cursors.Arrow;
            this.ReleaseMouseCapture();
        }

        private void DXNode_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.IsMouseCaptured)
            {
                var currentMouse = e.GetPosition(this);
                var currentVector = currentMouse - MouseDownPoint;
                // The box moves when the offset changes by at least 1 on both axes, or by more
                // than 1 on either axis. With vector (0,0): (1,1) moves the box, (0.5,3) moves it,
                // and (1,0.5) does not.
                if (Math.Abs(vector.X - currentVector.X) >= 1 && Math.Abs(vector.Y - currentVector.Y) >= 1 || (Math.Abs(vector.X - currentVector.X) > 1 || Math.Abs(vector.Y - currentVector.Y) > 1))
                {
                    //左上角坐标偏移
                    vector = currentVector;
                    var tempX = this.LocationX;
                    var tempY = this.LocationY;
                    //如果左上角坐标为NaN，则设置为0
                    tempX = double.IsNaN(tempX) ? 0 : tempX;
                    tempY = double.IsNaN(tempY) ? 0 : tempY;
                    // The result is clamped at 0, so the box cannot go past the left or top edge.
                    // Example: LocationX 5 with offset -8 gives -3, which becomes 0.
                    tempX = tempX + currentVector.X > 0 ? tempX + currentVector.X : 0;
                    tempY = tempY + currentVector.Y > 0 ? tempY + currentVector.Y : 0;
                    LocationX = tempX;
                    LocationY = tempY;
                    //通知外部
                    this.Dragging?.Invoke(this, null);
                }
                // The event is marked handled on every move while captured, even when the
                // threshold skips the move.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Capturing the mouse keeps MouseMove arriving even when the pointer leaves the box.
        /// Selected is raised only when Select goes from false to true, so clicking a node that is
        /// already selected raises nothing.
        /// </summary>
        private void DXNode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MouseDownPoint = e.GetPosition(this);
            this.Cursor = Cursors.SizeAll;
            this.CaptureMouse();
            if(Select == false)
            {
                Select = true;
                this.Selected?.Invoke(this, null);
            }
       }
        #region 拖拽事件
        private void Thumb_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
           (sender as System.Windows.Controls.Primitives.Thumb).Cursor = Cursors.SizeAll;
        }
        private void Thumb_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            return;
        }

        //拖拽调整大小
        private void Thumb_DragStarted_Resize(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            return;

        }
        /// <summary>
        /// The thumb's alignment decides which edge moves. A corner thumb matches both switches and
        /// resizes on both axes.
        /// </summary>
        private void Thumb_DragDelta_Resize(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            e.Handled = true;
            System.Windows.Controls.Primitives.Thumb thumb = sender as System.Windows.Controls.Primitives.Thumb;
            switch (thumb.VerticalAlignment)
            {
                case VerticalAlignment.Top:
                    // The shrink is capped at ActualHeight - MinHeight. Example: height 100,
                    // MinHeight 40, drag down 80 gives 60, so with LocationY 10 the top moves to
                    // 70 and the height becomes 40.
                    var heightTop = Math.Min(e.VerticalChange, this.ActualHeight - this.MinHeight);
                    var posY = Math.Max(this.LocationY + heightTop, 0);
                    this.LocationY = posY;
                    // The height changes only while the new top is above 0. Once the top is
                    // clamped at 0, the height is left as is.
                    if (posY > 0)
                        this.Height -= heightTop;
                    this.Dragging?.Invoke(this, null);
                    break;
                case VerticalAlignment.Bottom:
                    // The change is negated because dragging down (positive) must grow the height.
                    // Example: a change of 30 gives -30, so Height grows by 30. A change of -80 on
                    // a height of 100 with MinHeight 40 is capped at 60.
                    var height = Math.Min(-e.VerticalChange, this.ActualHeight - this.MinHeight);
                    this.Height -= height;
                    this.Dragging?.Invoke(this, null);
                    break;
                default:
                    break;
            }

            switch (thumb.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // Same rule as the top edge, applied to the width and LocationX.
                    var widthLeft = Math.Min(e.HorizontalChange, this.ActualWidth - this.MinWidth);
                    var posX = Math.Max(this.LocationX + widthLeft, 0);
                    this.LocationX = posX;
                    if (posX > 0)
                        this.Width -= widthLeft;
                    this.Dragging?.Invoke(this, null);
                    break;
                case HorizontalAlignment.Right:
                    // Same rule as the bottom edge: dragging right grows the width, and shrinking
                    // is capped at ActualWidth - MinWidth.
                    var width = Math.Min(-e.HorizontalChange, this.ActualWidth - this.MinWidth);
                    this.Width -=width;
                    this.Dragging?.Invoke(this, null);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region MouseR节点
        /// <summary>
        /// The context menu items hand playback to the bound node: play once, stop, and loop.
        /// </summary>
        private void MenuItem_once_Click(object sender, RoutedEventArgs e)
        {
            soundN.Play_Sound_once();
        }

        private void MenuItem_stop_Click(object sender, RoutedEventArgs e)
        {
            soundN.Play_Sound_stop();
        }

        private void MenuItem_loop_Click(object sender, RoutedEventArgs e)
        {
            soundN.Play_Sound_loop();
        }
        #endregion

        /// <summary>
        /// The task is passed by ref so this method can update its run_slot_id. Only the node whose
        /// Node_ID equals the slot shows PlayBorder; every other node hides it.
        /// </summary>
        public void Node_Sound_Test(ref DXSoundTestTask d_test)
        {
            if (d_test.run_slot_id != this.soundN.Node_ID)
            {
                this.PlayBorder.Visibility = Visibility.Hidden;
            }
            else
            {
                this.PlayBorder.Visibility = Visibility.Visible;
                // When PlayNodeSound returns false, get_node_connector is called with the task's
                // DecoderRegister. If it returns true, the id it produced becomes the new slot,
                // and on later calls the node with that ID matches.
                if (false == soundN.PlayNodeSound())
                {
                    int runId = 0;
                    if (soundN.get_node_connector(ref d_test.DecoderRegister, ref runId))
                        d_test.run_slot_id = runId;
                }
            }
        }
    }
}
