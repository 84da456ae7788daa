/*
 * A WPF element that draws one connector taken from its Sound_Connector data context. It draws a
 * polyline with a filled arrowhead at the last point, rows of diamond condition markers and square
 * action markers at the first point, and an optional number label. Setting DataContext copies the
 * connector's points into Paths, sets Full and the two colour arrays, and binds Index and Text.
 * Each dependency-property callback then rebuilds child shapes or requests a redraw. Child visuals
 * (drag thumbs and marker shapes) live in SubViews, which backs the visual-child overrides, and
 * ArrangeOverride positions them from Paths. Dragging the body moves every point by the mouse
 * offset and dragging a thumb moves one point; both write the result back into the connector's
 * path entries.
 */
using DorteLor._80XX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace dorviRo.newSound
{
    /// <summary>
    /// 連接點
    /// </summary>
    public class DXConnecter : FrameworkElement
    {
        /// <summary>
        /// 連線的NODE
        /// </summary>
        private Sound_Connector soundC
        {
            // Casts DataContext directly, so a non-null DataContext of another type throws here;
            // DXConnecter_DataContextChanged uses an as-cast and returns on null instead.
            get { return (Sound_Connector)DataContext; }
        }

        #region DependencyProperty
        /// <summary>
        /// 條件顏色組
        /// </summary>
        public static readonly DependencyProperty ConditionColorsProperty =
            DependencyProperty.Register(
                "ConditionColors",
                typeof(SolidColorBrush[]),
                typeof(DXConnecter),
                new PropertyMetadata(null, new PropertyChangedCallback(ConditionColorsChanged)));
        /// <summary>
        /// 執行顏色組
        /// </summary>
        public static readonly DependencyProperty ActionColorsProperty =
            DependencyProperty.Register(
                "ActionColors",
                typeof(SolidColorBrush[]),
                typeof(DXConnecter),
                new PropertyMetadata(null, new PropertyChangedCallback(ActionColorsChanged)));

        /// <summary>
        /// 條件顏色Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ConditionColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                SolidColorBrush[] oldValue = (SolidColorBrush[])e.OldValue;
                SolidColorBrush[] newValue = (SolidColorBrush[])e.NewValue;

                // Shapes are rebuilt only on the first assignment or when the brush count changes.
                // With the same count, the existing diamonds are kept as they are and only a
                // redraw is requested.
                if (oldValue == null || newValue.Length != oldValue.Length)
                {
                    // Each old diamond is unhooked, detached as a visual child and dropped from
                    // SubViews, so VisualChildrenCount keeps matching the attached children.
                    if (ctr.Conditions != null)
                    {
                        for (int i = 0; i < ctr.Conditions.Length; i++)
                        {
                            Path path = ctr.Conditions[i];
                            path.MouseEnter -= ctr.Condition_MouseEnter;
                            path.MouseLeave -= ctr.Condition_MouseLeave;
                            ctr.RemoveVisualChild(path);
                            ctr.SubViews.Remove(path);
                        }
                    }
                    ctr.Conditions = new Path[newValue.Length];
                    for (int j = 0; j < newValue.Length; j++)
                    {
                        // Fill and stroke both use the marker's brush, so each diamond is a solid
                        // shape.
                        Path path = new Path
                        {
                            Fill = newValue[j],
                            Stroke = newValue[j]
                        };

                        PathFigure pathFigure = new PathFigure();
                        pathFigure.Segments = new PathSegmentCollection(3);
                        // Diamond through the four edge midpoints of ConditionSize; with 6 by 7
                        // that is A(0,3.5), B(3,0), C(6,3.5), D(3,7). The figure is not marked
                        // closed, but filling still closes the area from D back to A.
                        Point A = new Point(0, ctr.ConditionSize.Height * 0.5);
                        Point B = new Point(ctr.ConditionSize.Width * 0.5, 0);
                        Point C = new Point(ctr.ConditionSize.Width, A.Y);
                        Point D = new Point(B.X, ctr.ConditionSize.Height);
                        pathFigure.StartPoint = A;
                        pathFigure.Segments.Add(new LineSegment(B, true));
                        pathFigure.Segments.Add(new LineSegment(C, true));
                        pathFigure.Segments.Add(new LineSegment(D, true));

                        PathGeometry pathGeometry = new PathGeometry();
                        pathGeometry.Figures.Add(pathFigure);
                        path.Data = pathGeometry;
                        // Tag holds the marker's position in the array; the mouse handlers forward
                        // it as the event data.
                        path.Tag = j;
                        path.MouseEnter += ctr.Condition_MouseEnter;
                        path.MouseLeave += ctr.Condition_MouseLeave;
                        ctr.Conditions[j] = path;
                        ctr.SubViews.Add(path);
                        ctr.AddVisualChild(path);
                    }
                }
                ctr.InvalidateVisual();
            }
        }
        public SolidColorBrush[] ConditionColors
        {
            get { return (SolidColorBrush[])GetValue(ConditionColorsProperty); }
            set { SetValue(ConditionColorsProperty, value); }
        }

        /// <summary>
        /// 執行顏色Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ActionColorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                SolidColorBrush[] oldValue = (SolidColorBrush[])e.OldValue;
                SolidColorBrush[] newValue = (SolidColorBrush[])e.NewValue;

                // Same rule as the conditions: rebuild only on the first set or when the count
                // changes.
                if (oldValue == null || newValue.Length != oldValue.Length)
                {
                    if (ctr.Actions != null)
                    {
                        for (int i = 0; i < ctr.Actions.Length; i++)
                        {
                            Path path = ctr.Actions[i];
                            path.MouseEnter -= ctr.Action_MouseEnter;
                            path.MouseLeave -= ctr.Action_MouseLeave;
                            ctr.RemoveVisualChild(path);
                            ctr.SubViews.Remove(path);
                        }
                    }
                    ctr.Actions = new Path[newValue.Length];
                    for (int j = 0; j < newValue.Length; j++)
                    {
                        Path path = new Path
                        {
                            Fill = newValue[j],
                            Stroke = newValue[j]
                        };

                        // Each action marker is an ActionSize rectangle at its own origin;
                        // UpdateAction later places and rotates it.
                        RectangleGeometry rectangleGeometry = new RectangleGeometry(new Rect(0, 0, ctr.ActionSize.Width, ctr.ActionSize.Height));
                        path.Data = rectangleGeometry;
                        path.Tag = j;
                        path.MouseEnter += ctr.Action_MouseEnter;
                        path.MouseLeave += ctr.Action_MouseLeave;
                        ctr.Actions[j] = path;
                        ctr.SubViews.Add(path);
                        ctr.AddVisualChild(path);
                    }
                }
                ctr.InvalidateVisual();
            }
        }

        private void Action_MouseLeave(object sender, MouseEventArgs e)
        {
            Path tag = (Path)sender;
            // Subscribers receive the hovered marker's index from Tag, not the Path itself.
            ActionMouseLeave?.Invoke(this, tag.Tag, e);
        }

        private void Action_MouseEnter(object sender, MouseEventArgs e)
        {
            Path tag = (Path)sender;
            ActionMouseEnter?.Invoke(this, tag.Tag, e);
        }

        private void Condition_MouseLeave(object sender, MouseEventArgs e)
        {
            Path tag = (Path)sender;
            ConditionMouseLeave?.Invoke(this, tag.Tag, e);
        }

        private void Condition_MouseEnter(object sender, MouseEventArgs e)
        {
            Path tag = (Path)sender;
            // Forwards the hovered condition's index from Tag, like the action handlers.
            ConditionMouseEnter?.Invoke(this, tag.Tag, e);
        }

        public SolidColorBrush[] ActionColors
        {
            get { return (SolidColorBrush[])GetValue(ActionColorsProperty); }
            set { SetValue(ActionColorsProperty, value); }
        }

        /// <summary>
        /// 顯示的文字Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void TextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                var old = (string)e.OldValue;
                var val = (string)e.NewValue;

                // Only an actual change of the string requests a redraw.
                if (old != val)
                {
                    ctr.InvalidateVisual();
                }
            }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                "Text",
                typeof(string),
                typeof(DXConnecter),
                new PropertyMetadata("", new PropertyChangedCallback(TextChanged)));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 編號Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void IndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                var old = (byte)e.OldValue;
                var val = (byte)e.NewValue;

                if (old != val)
                {
                    ctr.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// The default is created with Convert.ToByte because the default value's type must match
        /// the registered byte type; a boxed int 0 would be rejected at registration.
        /// </summary>
        public static readonly DependencyProperty IndexProperty =
            DependencyProperty.Register(
                "Index",
                typeof(byte),
                typeof(DXConnecter),
                new PropertyMetadata(Convert.ToByte(0), new PropertyChangedCallback(IndexChanged)));
        public byte Index
        {
            get { return (byte)GetValue(IndexProperty); }
            set { SetValue(IndexProperty, value); }
        }

        /// <summary>
        /// 選取狀態Changed
        /// 顯示拖曳的點
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void SelectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                var old = (bool)e.OldValue;
                var val = (bool)e.NewValue;

                if (old != val)
                {
                    // Thumbs are visible only while selected; the same loop hides them all when
                    // selection is cleared.
                    for (int i = 0; i < ctr.Thumbs.Length; i++)
                    {
                        var Thumb = ctr.Thumbs[i];
                        Thumb.Visibility = val ? Visibility.Visible : Visibility.Collapsed;
                    }
                    ctr.InvalidateVisual();
                }
            }
        }

        public static readonly DependencyProperty SelectProperty =
            DependencyProperty.Register(
                "Select",
                typeof(bool),
                typeof(DXConnecter),
                new PropertyMetadata(false, new PropertyChangedCallback(SelectChanged)));
        public bool Select
        {
            get { return (bool)GetValue(SelectProperty); }
            set { SetValue(SelectProperty, value); }
        }

        /// <summary>
        /// NODE是否填滿
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void FullChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                var old = (bool)e.OldValue;
                var val = (bool)e.NewValue;

                if (old != val)
                {
                    // OnRender chooses the line colour from Full, so a redraw is all a change
                    // needs.
                    ctr.InvalidateVisual();
                }
            }
        }

        public static readonly DependencyProperty FullProperty =
            DependencyProperty.Register(
                "Full",
                typeof(bool),
                typeof(DXConnecter),
                new PropertyMetadata(false, new PropertyChangedCallback(FullChanged)));
        public bool Full
        {
            get { return (bool)GetValue(FullProperty); }
            set { SetValue(FullProperty, value); }
        }

        /// <summary>
        /// 連線路徑Changed
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void PathsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DXConnecter ctr = d as DXConnecter;
            if (ctr != null)
            {
                var old = e.OldValue as PointCollection;
                var val = e.NewValue as PointCollection;

                //重新設定箭頭與Arrow位置
                var point = val.Last();
                var point2 = val[val.Count - 2];

                // The arrow tip is the last point and its direction comes from the second-to-last
                // point, so Paths must hold at least two points here.
                ctr.ArrowGeometry.Figures.First().StartPoint = point;//箭頭
                var arrow1 = ctr.ArrowGeometry.Figures.First().Segments[0] as LineSegment;
                var arrow2 = ctr.ArrowGeometry.Figures.First().Segments[1] as LineSegment;

                int arrowLength = 10;//箭頭 ARROW 的長度
                int arrowDegrees = 25;//箭頭两邊分开的角度
                // Angle from the tip back toward the previous point, and the wings lie 25 degrees
                // either side of it. For tip (100,0) with previous point (0,0), angle is 180, so
                // the wings at 205 and 155 degrees land near (90.9,-4.2) and (90.9,4.2).
                double angle = Math.Atan2(point2.Y - point.Y, point2.X - point.X) * 180.0 / Math.PI;//反正切
                double angle1r = (angle + arrowDegrees) * (Math.PI / 180);//(angle + arrowDegrees) * (π / 180)
                double angle2r = (angle - arrowDegrees) * (Math.PI / 180);//(angle - arrowDegrees) * (π / 180)
                double cos1 = arrowLength * Math.Cos(angle1r);
                double sin1 = arrowLength * Math.Sin(angle1r);
                double cos2 = arrowLength * Math.Cos(angle2r);
                double sin2 = arrowLength * Math.Sin(angle2r);

                double x1 = point.X + cos1;
                double y1 = point.Y + sin1;

                arrow1.Point = new Point(x1, y1);
                arrow2.Point = new Point(point.X + cos2, point.Y + sin2);


                // Thumbs are recreated only when the point count changes; a moved path with the
                // same count keeps its thumbs and ArrangeOverride repositions them.
                if (old == null || val.Count != old.Count)
                {
                    if (old != null)
                    {
                        foreach (Thumb thumb in ctr.Thumbs)
                        {
                            ctr.RemoveVisualChild(thumb);
                            ctr.SubViews.Remove(thumb);
                        }
                    }
                    ctr.Thumbs = new Thumb[val.Count];
                    for (int j = 0; j < val.Count; j++)
                    {
                        Thumb thumb = ctr.CreateThumb();
                        // TabIndex stores the point index that the drag handlers use to find and
                        // write back this thumb's point.
                        thumb.TabIndex = j;
                        ctr.AddVisualChild(thumb);
                        ctr.Thumbs[j] = thumb;
                        ctr.SubViews.Add(thumb);
                    }
                }

                ctr.InvalidateVisual();
            }
        }
        /// <summary>
        /// Depends on Thumbs having an entry for every point, which PathsChanged guarantees by
        /// rebuilding on count changes.
        /// </summary>
        private void UpdateThumb()
        {
            if (Paths != null)
            {
                for (int i = 0; i < Paths.Count; i++)
                {
                    Point point = Paths[i];
                    Thumb thumb = Thumbs[i];
                    // Centres the 8 by 8 thumb on its point, e.g. point (50,40) gives the
                    // rectangle (46,36,8,8).
                    Point TopLeft = new Point(point.X - thumb.Width / 2.0, point.Y - thumb.Height / 2.0);

                    Rect rect = new Rect(TopLeft, new Size(thumb.Width, thumb.Height));
                    thumb.Arrange(rect);
                }
            }
        }
        private void UpdateAction()
        {
            if (ActionColors != null && Paths != null)
            {
                // All markers share the direction of the first segment, so Paths needs at least
                // two points.
                double angle = CalculateAngle(Paths.First(), Paths[1]);
                for (int i = 0; i < Actions.Length; i++)
                {
                    Path path = Actions[i];
                    // Markers sit in a row starting at the first point, stepping TagMargin plus
                    // width (2 + 6 = 8): i = 0 at X, i = 1 at X + 8, i = 2 at X + 16.
                    Rect rect = new Rect(Paths.First().X + (i * (TagMargin + ActionSize.Width)), Paths.First().Y, ActionSize.Width, ActionSize.Height);
                    path.Arrange(rect);

                    // The rotation centre is offset back by the same step in the marker's own
                    // coordinates, so every marker rotates about the first point and the row
                    // follows the first segment.
                    RotateTransform transform = new RotateTransform(angle, i * -(TagMargin + ActionSize.Width), 0);
                    path.RenderTransform = transform;
                }
            }
        }
        private void UpdateCondition()
        {
            if (ConditionColors != null && Paths != null)
            {
                double angle = CalculateAngle(Paths.First(), Paths[1]);
                for (int i = 0; i < Conditions.Length; i++)
                {
                    Path path = Conditions[i];
                    // Conditions sit in a row just above the first point (Y minus their height),
                    // stepping 2 + 6 = 8 per marker.
                    Rect rect = new Rect(Paths.First().X + (i * (TagMargin + ConditionSize.Width)), Paths.First().Y - ConditionSize.Height, ConditionSize.Width, ConditionSize.Height);
                    path.Arrange(rect);

                    // The centre (-(i*8), 7) is again the first point in local coordinates,
                    // because the marker's bottom edge is at that point's Y.
                    RotateTransform transform = new RotateTransform(angle, i * -(TagMargin + ConditionSize.Width), ConditionSize.Height);
                    path.RenderTransform = transform;
                }
            }
        }

        public PointCollection Paths
        {
            get { return (PointCollection)GetValue(PathsProperty); }
            set { SetValue(PathsProperty, value); }
        }

        public static readonly DependencyProperty PathsProperty =
            DependencyProperty.Register(
                "Paths",
                typeof(PointCollection),
                typeof(DXConnecter),
                new PropertyMetadata(null, new PropertyChangedCallback(PathsChanged)));
        #endregion

        /// <summary>
        /// Marker sizes and the gap between neighbouring markers; shape creation and layout both
        /// read them.
        /// </summary>
        Size ActionSize = new Size(6, 6);
        Size ConditionSize = new Size(6, 7);
        private double TagMargin = 2;

        /// <summary>
        /// One closed figure with two line segments: the start is the tip and the segment points
        /// are the wings, so closing it forms a triangle. PathsChanged fills in all three points.
        /// </summary>
        readonly PathGeometry ArrowGeometry = new PathGeometry()
        {
            Figures = new PathFigureCollection()
                        {
                            new PathFigure() {
                                IsClosed = true,
                                Segments = new PathSegmentCollection(){
                                    new LineSegment(){
                                        IsStroked = true,
                                    },
                                    new LineSegment(){
                                        IsStroked = true,
                                    },
                                 }
                            },
                        }
        };
        public DXConnecter()
        {
            // Body press, drag and release move the whole connector; DataContextChanged loads it
            // from the data.
            MouseLeftButtonDown += DXConnecter_MouseLeftButtonDown;
            MouseLeftButtonUp += DXConnecter_MouseLeftButtonUp;
            MouseMove += DXConnecter_MouseMove;

            DataContextChanged += DXConnecter_DataContextChanged;
        }

        /// <summary>
        /// 連線事件
        /// </summary>
        public event ConnectorEventHandler connectEvent;
        /// <summary>
        /// Raised after the data context's own connect event has refreshed the marker colours.
        /// </summary>
        public delegate void ConnectorEventHandler(DXConnecter sender, EventArgs e);

        /// <summary>
        /// 連線事件，傳遞資料給CANVAS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoundC_connectEvent(Sound_Connector sender, EventArgs e)
        {
            // The markers follow the connector's judgments and actions (one each, same order).
            ConditionColors = sender.Judgments.Select(j => Brushes.Red).ToArray();
            // Unlike DataContextChanged, empty judgment or action lists still assign empty arrays,
            // which removes all markers of that kind.
            ActionColors = sender.Actions.Select(a => Brushes.PaleGreen).ToArray();
            connectEvent?.Invoke(this, EventArgs.Empty);
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // No points means nothing is drawn, not even the arrow.
            if (Paths.Count <= 0)
            {
                return;
            }
            // Selection wins over Full: selected is DodgerBlue, otherwise black when Full,
            // otherwise red.
            Brush brush = Select ? Brushes.DodgerBlue : Full ? Brushes.Black : Brushes.Red;

            // Draws one segment per consecutive pair of points; the check below stops before
            // pairing the last point with a point past the end.
            for (int i = 0; i < Paths.Count; i++)
            {
                if (i + 1 == Paths.Count)
                {//迴圈結束
                    break;
                }
                drawingContext.DrawLine(new Pen(brush, 1.5), Paths[i], Paths[i + 1]);
            }

            // The arrowhead is filled with the line colour and has no outline pen.
            drawingContext.DrawGeometry(brush, null, ArrowGeometry);

            //畫NODE編號
            if (Index > 0)
            {
                FormattedText formattedText = new FormattedText(Index.ToString(), System.Globalization.CultureInfo.CurrentCulture,
                                                          FlowDirection.RightToLeft,
                                                          new Typeface("Tahoma"),
                                                          15, Brushes.DarkViolet);
                // The label is shifted half its width to the side away from the second point and
                // raised half its height, keeping it off the first segment.
                Point Point = Paths.First().X > Paths[1].X
                    ? new Point(Paths.First().X + (formattedText.Width * 0.5), Paths.First().Y - (formattedText.Height * 0.5))
                    : new Point(Paths.First().X - (formattedText.Width * 0.5), Paths.First().Y - (formattedText.Height * 0.5));
                drawingContext.DrawText(formattedText, Point);
            }
        }

        /// <summary>
        /// 拉扯點樣式
        /// </summary>
        /// <returns></returns>
        FrameworkElementFactory GetFactory()
        {
            // Template visual for the thumbs: a white rectangle with a 1-pixel black outline.
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(System.Windows.Shapes.Rectangle));

            factory.SetValue(System.Windows.Shapes.Rectangle.FillProperty, Brushes.White);
            factory.SetValue(System.Windows.Shapes.Rectangle.StrokeProperty, Brushes.Black);
            factory.SetValue(System.Windows.Shapes.Rectangle.StrokeThicknessProperty, 1.0);

            return factory;
        }

        /// <summary>
        /// 產生拉扯點
        /// </summary>
        /// <returns></returns>
        private Thumb CreateThumb()
        {
            // Thumbs start collapsed and only become visible through SelectChanged.
            Thumb thumb = new Thumb()
            {
                Visibility = Visibility.Collapsed,
            };
            thumb.Template = new ControlTemplate(typeof(Thumb))
            {
                VisualTree = GetFactory()
            };
            thumb.Width = 8;
            thumb.Height = 8;
            thumb.DragStarted += Thumb_DragStarted;
            thumb.DragDelta += Thumb_DragDelta;
            thumb.DragCompleted += Thumb_DragCompleted;
            return thumb;
        }

        /// <summary>
        /// 計算第一點與第二點位置的角度
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        private static double CalculateAngle(Point point1, Point point2)
        {
            // Returns the direction in degrees normalized to 0 to 360; with screen Y pointing
            // down, a second point straight above gives atan2(-10, 0) = -90, which becomes 270.
            double x_Value = point2.X - point1.X;
            double angle = Math.Atan2(point2.Y - point1.Y, x_Value) * 180.0 / Math.PI;
            if (angle < 0.0)
            {
                angle += 360.0;
            }
            return angle;
        }

        protected override Visual GetVisualChild(int index)
        {
            // Visual children are served from SubViews, so every AddVisualChild here is paired
            // with SubViews.Add and every removal with SubViews.Remove.
            return SubViews[index];
        }
        protected override int VisualChildrenCount => SubViews.Count;

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Every layout pass re-places markers and thumbs from the current Paths; the base
            // arrange result (finalSize) is returned unchanged.
            UpdateAction();
            UpdateCondition();
            UpdateThumb();
            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Holds thumbs, condition diamonds and action squares in insertion order; it backs
        /// VisualChildrenCount and GetVisualChild.
        /// </summary>
        private List<UIElement> SubViews = new List<UIElement>();

        /// <summary>
        /// 連線的DataContext載入時，填入相關顏色，並綁定文字與編號
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DXConnecter_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-connector context leaves the current drawing untouched.
            Sound_Connector soundC = DataContext as Sound_Connector;
            if (soundC == null)
            {
                return;
            }
            // Later connect notifications from the data refresh the marker colours and are relayed
            // through connectEvent.
            soundC.connectEvent += SoundC_connectEvent;
            PointCollection paths = new PointCollection();

            foreach (var item in soundC.Path)
            {
                paths.Add(item.Path_Point);
            }

            // Full is true only when both Node and OUT_Node are set, which turns the line black
            // instead of red.
            Full = soundC.Node != null && soundC.OUT_Node != null;
            // Setting Paths creates the thumbs and the arrowhead before the colour arrays create
            // the markers that layout positions from Paths.
            Paths = paths;

            Sound_Judgment[] Judgments = soundC.Judgments;
            // Marker arrays are assigned only for non-empty lists, so zero judgments or actions
            // leave ConditionColors or ActionColors as they were.
            if (Judgments.Length > 0)
            {
                SolidColorBrush[] colorBrushes = new SolidColorBrush[Judgments.Length];
                for (int i = 0; i < Judgments.Length; i++)
                {
                    colorBrushes[i] = Brushes.Red;
                }
                ConditionColors = colorBrushes;
            }

            Sound_Action[] Actions = soundC.Actions;
            if (Actions.Length > 0)
            {
                SolidColorBrush[] colorBrushes = new SolidColorBrush[Actions.Length];
                for (int i = 0; i < Actions.Length; i++)
                {
                    colorBrushes[i] = Brushes.PaleGreen;
                }
                ActionColors = colorBrushes;
            }
            // One-way bindings copy Node_Index_ID into Index and FullName into Text from the same
            // data object.
            Binding index = new Binding("Node_Index_ID")
            {
                Source = DataContext,
                Mode = BindingMode.OneWay
            };
            Binding text = new Binding("FullName")
            {
                Source = DataContext,
                Mode = BindingMode.OneWay
            };
            SetBinding(IndexProperty, index);
            SetBinding(TextProperty, text);
        }

        /// <summary>
        /// 鼠標移動
        /// </summary>
        private Vector vector;
        /// <summary>
        /// Snapshot of Paths taken at mouse down; moves are computed from it, so offsets never
        /// accumulate.
        /// </summary>
        private Point[] Points;
        /// <summary>
        /// Mouse position at press, relative to this element.
        /// </summary>
        private Point MouseDownPoint;
        /// <summary>
        /// One thumb per point, indexed as Paths.
        /// </summary>
        Thumb[] Thumbs;

        private void DXConnecter_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseCaptured)
            {
                // Offset from the press point to the current mouse position.
                Vector vector = e.GetPosition(this) - MouseDownPoint;

                // Applies the move when the offset changed by at least 1 on both axes or by more
                // than 1 on either axis since the last applied move. For example, a change of
                // (0.5, 1.5) applies, but (1, 0.5) does not.
                if (Math.Abs(this.vector.X - vector.X) >= 1 && Math.Abs(this.vector.Y - vector.Y) >= 1 ||
                    (Math.Abs(this.vector.X - vector.X) > 1 || Math.Abs(this.vector.Y - vector.Y) > 1))
                {
                    this.vector = vector;

                    // Each point becomes its snapshot plus the offset, a rigid translation.
                    // Assigning a new collection runs PathsChanged, which recomputes the arrow.
                    PointCollection points = new PointCollection(Points.Length);
                    for (int i = 0; i < Points.Length; i++)
                    {
                        Point point = Points[i];
                        Point newPoint = new Point(point.X + vector.X, point.Y + vector.Y);
                        points.Add(newPoint);
                    }
                    Paths = points;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// 鼠標左鍵放開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DXConnecter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release writes every displayed point back to the connector's path entry at the same
            // index, so both must have the same count.
            e.Handled = true;
            Cursor = Cursors.Arrow;

            Sound_Connector soundC = (Sound_Connector)DataContext;
            for (int i = 0; i < soundC.Path.Length; i++)
            {
                soundC.Path[i].Path_Point = Paths[i];
            }
            ReleaseMouseCapture();
        }

        /// 被選取事件
        public event ConnecterDataEventHandler Selected;
        /// <summary>
        /// Selected passes null as data; DragCompleted passes the endpoint index.
        /// </summary>
        public delegate void ConnecterDataEventHandler(object sender, object data);

        /// <summary>
        /// 執行事件
        /// </summary>
        public event ConnecterMouseEventHandler ActionMouseEnter;
        /// <summary>
        /// data carries the hovered marker's index from its Tag.
        /// </summary>
        public delegate void ConnecterMouseEventHandler(object sender, object data, MouseEventArgs e);

        /// <summary>
        /// 執行事件
        /// </summary>
        public event ConnecterMouseEventHandler ActionMouseLeave;

        /// <summary>
        /// 條件事件
        /// </summary>
        public event ConnecterMouseEventHandler ConditionMouseEnter;

        /// <summary>
        /// 條件事件
        /// </summary>
        public event ConnecterMouseEventHandler ConditionMouseLeave;
        /// <summary>
        /// Marker shapes indexed like ConditionColors and ActionColors; null until the first colour
        /// array is set.
        /// </summary>
        Path[] Conditions;
        Path[] Actions;

        /// <summary>
        /// 鼠標左鍵按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DXConnecter_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            MouseDownPoint = e.GetPosition(this);

            // Copies the current points so DXConnecter_MouseMove can offset from a fixed start.
            Points = new Point[Paths.Count];
            Paths.CopyTo(Points,0);

            Cursor = Cursors.SizeAll;
            // Capture keeps move and release events coming to this element while the mouse is
            // outside it.
            CaptureMouse();

            // Selected is raised only on the change from unselected to selected; pressing an
            // already selected connector only starts a move.
            if (Select)
            {
                return;
            }
            Select = true;
            Selected?.Invoke(this, null);
        }

        /// <summary>
        /// 拉扯開始事件，變更爲全方向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            // The cursor is reset in Thumb_DragCompleted.
            thumb.Cursor = Cursors.SizeAll;
        }

        /// 拉扯結束事件
        public event ConnecterDataEventHandler DragCompleted;

        /// <summary>
        /// 拉扯結束事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            thumb.Cursor = Cursors.Arrow;
            Sound_Connector soundC = (Sound_Connector)DataContext;
            // Writes only the dragged point back to the matching path entry.
            Point point = Paths[thumb.TabIndex];
            soundC.Path[thumb.TabIndex].Path_Point = point;
            // Only the first or last point raises DragCompleted, with that index as data; middle
            // points do not.
            if (thumb.TabIndex == 0 || thumb.TabIndex == Paths.Count - 1)
            {
                DragCompleted?.Invoke(this, thumb.TabIndex);
            }
        }

        /// <summary>
        /// 拉扯中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            Point point = Paths[thumb.TabIndex];

            // Coordinates are clamped at zero, so dragging X from 3 by -5 gives 0, not -2.
            double p1 = point.X + e.HorizontalChange > 0 ? point.X + e.HorizontalChange : 0;
            double p2 = point.Y + e.VerticalChange > 0 ? point.Y + e.VerticalChange : 0;
            Point p = new Point(p1, p2);

            // Writes into the current collection in place instead of assigning a new one, so the
            // thumb count and thumbs stay as they are.
            Paths[thumb.TabIndex] = p;
        }
    }
}
