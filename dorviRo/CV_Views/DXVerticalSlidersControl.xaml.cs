/*
 * Draws one vertical slider per item with a polyline joining their values across the canvas.
 * UserControl_Loaded builds one point per item, in item order, from each item's byte Data property
 * read by reflection. Slider_ValueChanged then moves the point at that slider's item index,
 * refreshes the tooltip and runs ValueChangedCommand. Values 0 to 255 span the full canvas height,
 * with larger values higher. One ToolTip is shared by all sliders and is retargeted at whichever
 * slider was hovered or moved last.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Reflection;

namespace dorviRo.CV_Views
{
    /// <summary>
    /// DXVerticalSlidersControl.xaml 的交互逻辑
    /// </summary>
    public partial class DXVerticalSlidersControl : UserControl
    {
        #region   Parameter

        /// <summary>
        /// Slider_ValueChanged invokes this command with the moved slider's item.
        /// </summary>
        public static readonly DependencyProperty ValueChangedCommandProperty =
            DependencyProperty.Register("ValueChangedCommand", typeof(ICommand), typeof(DXVerticalSlidersControl));

        /// <summary>
        /// 值改变时执行的命令
        /// </summary>
        public ICommand ValueChangedCommand
        {
            get { return (ICommand)GetValue(ValueChangedCommandProperty); }
            set { SetValue(ValueChangedCommandProperty, value); }
        }

        /// <summary>
        /// Shared by every slider; UpdateToolTipContent sets its PlacementTarget and offsets before
        /// each showing.
        /// </summary>
        private ToolTip toolTip;

        #endregion

        /// <summary>
        /// The offsets set here hold only until the first UpdateToolTipContent call recomputes
        /// them.
        /// </summary>
        public DXVerticalSlidersControl()
        {
            InitializeComponent();
            // 初始化 ToolTip
            toolTip = new ToolTip()
            {
                Placement = PlacementMode.Relative,
                HorizontalOffset = 15,
                VerticalOffset = -30,
                Padding = new Thickness(5),
            };
        }

        #region   事件

        private void ShowToolTip(Slider slider)
        {
            if (toolTip != null && !toolTip.IsOpen)
            {
                toolTip.IsOpen = true;
            }
        }
        private void HideToolTip(Slider slider)
        {
            if (toolTip != null && toolTip.IsOpen)
            {
                toolTip.IsOpen = false;
            }
        }
        private void UpdateToolTipContent(Slider slider)
        {
            if (toolTip != null)
            {
                toolTip.PlacementTarget = slider;
                toolTip.Content = $"Value: {slider.Value}";
                // Distance from the slider's top to the thumb, less half the tooltip height to
                // center it; e.g. ActualHeight 200, Value 64, Maximum 255, tooltip 20 high: 200 -
                // 50.2 - 10 = 139.8.
                var verticalOffset = slider.ActualHeight - slider.Value / slider.Maximum * slider.ActualHeight- toolTip.ActualHeight/ 2;
                // Keeps the tooltip within the slider's height; if the tooltip is taller than the
                // slider, the result is 0.
                toolTip.VerticalOffset = Math.Max(0, Math.Min(verticalOffset, slider.ActualHeight - toolTip.ActualHeight));
                toolTip.HorizontalOffset = 15;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var items = Items.Items;
            var canvas = SliderCanvas;
            var connectingLine = ConnectingLine;
            // Loaded can run again when the control re-enters the visual tree, so old points are
            // dropped rather than appended to.
            ConnectingLine.Points.Clear();
            var itemWidth = canvas.ActualWidth / Items.Items.Count;
            // Each point sits mid-column: a 400-wide canvas with 4 items gives x = 50, 150, 250,
            // 350.
            var offsetLeft = itemWidth / 2 ;
            foreach (var item in items)
            {
                // The unboxing cast needs Data to be exactly byte; an int property throws
                // InvalidCastException.
                byte Data = (byte)GetPropertyValue(item, "Data");
                // Example: canvas height 510, Data 100 gives top 510 - 200 = 310; Data 255 gives
                // 0, the top edge.
                var top = canvas.ActualHeight -Data* (canvas.ActualHeight/255.0);
                connectingLine.Points.Add(new Point(offsetLeft, top));
                offsetLeft += itemWidth;
            }
        }
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = (Slider)sender;
            // The point index must match the item index. This relies on the points built in
            // UserControl_Loaded, in item order; values set while the containers are generated,
            // before Loaded, have no point yet and are drawn by Loaded itself.
            var index = Items.ItemContainerGenerator.IndexFromContainer(slider.TemplatedParent);
            if (index >= 0 && index < ConnectingLine.Points.Count)
            {
                var point = ConnectingLine.Points[index];
                // Same scale as Loaded, fixed at 255 rather than the slider's Maximum.
                point.Y = SliderCanvas.ActualHeight- slider.Value * (SliderCanvas.ActualHeight / 255.0);
                // Point is a struct, so the changed copy must be stored back for the polyline to
                // update.
                ConnectingLine.Points[index] = point;
            }

            UpdateToolTipContent(slider);
            ValueChangedCommand?.Execute(slider.DataContext);
        }

        // 自定义方法获取属性值
        public object GetPropertyValue(object obj, string propertyName)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentException("Property name cannot be null or empty.", nameof(propertyName));
            }

            Type type = obj.GetType();
            PropertyInfo propertyInfo = type.GetProperty(propertyName);

            if (propertyInfo == null)
            {
                throw new ArgumentException($"Property '{propertyName}' not found on type '{type.FullName}'.");
            }

            return propertyInfo.GetValue(obj);
        }
        private void Slider_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Content and position are set before opening so the tooltip opens with this slider's
            // value.
            UpdateToolTipContent((Slider)sender);
            ShowToolTip((Slider)sender);
        }

        private void Slider_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HideToolTip((Slider)sender);
        }

        #endregion
    }
}
