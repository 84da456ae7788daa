/*
 * Hosts an editable canvas for one sound slot's graph, with nodes drawn as DXNode and connectors
 * drawn as DXConnecter. Setting the DataContext to a Sound_Slot rebuilds the canvas from the
 * slot's Nodes and Connectors, and every element goes through the two factory methods so it gets
 * the same event handlers. Mouse handlers switch between rubber-band selection and a connect mode,
 * and the mode is held in the ConnecterInit and SelectionBorderInit flags. In connect mode, clicks
 * build a polyline from one node to another; snapping its ends to node edges uses
 * findClosestPoints. Copy, cut, paste, delete and select-all work on the selected elements, and
 * the clipboard stores only slot and element IDs.
 */
using DorteLor._80XX;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXCustomPanelConrtrol.xaml 的交互逻辑
    /// </summary>
    public partial class DXCustomPanelConrtrol : UserControl
    {
        /// <summary>
        /// The slot number is stored in SlotIDProperty, so bindings and styles can set it like any
        /// other dependency property.
        /// </summary>
        public int Slot_ID
        {
            get { return (int)GetValue(SlotIDProperty); }
            set { SetValue(SlotIDProperty, value); }
        }

        /// <summary>
        /// The dependency property behind Slot_ID, registered with a default of 0.
        /// </summary>
        public static readonly DependencyProperty SlotIDProperty =
            DependencyProperty.Register("Slot_ID", typeof(int), typeof(DXCustomPanelConrtrol), new PropertyMetadata(0));

        /// <summary>
        /// Raised after the selection changes. The sender is the newly selected element, or null
        /// after a canvas click, a delete or a cut-paste.
        /// </summary>
        public event EventHandler? ItemSelectChanged;

        /// <summary>
        /// The rubber-band rectangle. It is added to the canvas on a left press and removed on
        /// release; its Canvas anchors are reset between drags.
        /// </summary>
        private Border selectionBorder = new Border
        {
            Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5563C6F4")),
            BorderThickness = new Thickness(1),
            BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0C76B8"))
        };

        /// <summary>
        /// Preview of the connector being drawn. It holds the clicked points, and its DataContext
        /// holds the start node's ID while connect mode is active.
        /// </summary>
        private Polyline ConnecterLine = new Polyline
        {
            Stroke = Brushes.Black,
            StrokeThickness = 1
        };

        /// <summary>
        /// Rubber line from the last clicked point to the mouse, drawn only in connect mode.
        /// </summary>
        private Line LastLine = new Line
        {
            Stroke = Brushes.Black,
            StrokeThickness = 1
        };

        /// <summary>
        /// Canvas position of the left press that started a rubber-band drag. Every size and anchor
        /// of selectionBorder is measured from it.
        /// </summary>
        private Point selectionStart;

        /// <summary>
        /// Set only once the mouse moves with the button held and the canvas captured. A plain
        /// click leaves it false, so the release does not change the selection.
        /// </summary>
        private bool SelectionBorderInit;

        /// <summary>
        /// True while in connect mode. Connecter_Click sets it; ClearConnecterLine clears it after
        /// a connector is made or on a right click.
        /// </summary>
        private bool ConnecterInit;

        #region ScrollPanel

        /// <summary>
        /// Wraps a Sound_Connector in a DXConnecter and subscribes every handler the canvas needs.
        /// Loading, connect mode and paste all use this method, so each connector behaves the same.
        /// </summary>
        private DXConnecter CreateConnecterForData(Sound_Connector soundConnector)
        {
            var connecter = new DXConnecter
            {
                DataContext = soundConnector
            };
            connecter.Selected += CanvasChild_Selected;
            connecter.DragCompleted += Connecter_DragCompleted;
            connecter.ActionMouseEnter += Connecter_ActionMouseEnter;
            connecter.ActionMouseLeave += Connecter_ActionMouseLeave;
            connecter.ConditionMouseEnter += Connecter_ConditionMouseEnter;
            connecter.ConditionMouseLeave += Connecter_ConditionMouseLeave;
            connecter.connectEvent += Connecter_connectEvent;
            return connecter;
        }

        /// <summary>
        /// A connect event from a connector only marks that connector as selected.
        /// </summary>
        private void Connecter_connectEvent(DXConnecter sender, EventArgs e)
        {
            sender.Select = true;
        }

        private void Connecter_ConditionMouseLeave(object sender, object data, MouseEventArgs e)
        {
            ConnecterPopup.IsOpen = false;
        }

        /// <summary>
        /// The popup sits at the mouse position relative to scrollView and shows the full name of
        /// the condition under the pointer.
        /// </summary>
        private void Connecter_ConditionMouseEnter(object sender, object data, MouseEventArgs e)
        {
            ConnecterPopup.PlacementRectangle = new Rect(e.GetPosition(scrollView), new Size(ConnecterPopup.ActualWidth, ConnecterPopup.ActualHeight));
            Sound_Connector soundConnector = (Sound_Connector)((DXConnecter)sender).DataContext;
            // The event data carries the judgment's index. It is converted through uint and then
            // cast to int to index Judgments, so a value of 2 shows Judgments[2].Full_Name.
            PopupTextBlock.Text = soundConnector.Judgments[(int)Convert.ToUInt32(data)].Full_Name;
            ConnecterPopup.IsOpen = true;
        }

        private void Connecter_ActionMouseLeave(object sender, object data, MouseEventArgs e)
        {
            ConnecterPopup.IsOpen = false;
        }

        /// <summary>
        /// Same as the condition popup, but reads the name from Actions. Any exception during
        /// lookup or display is caught, and the popup then stays as it was.
        /// </summary>
        private void Connecter_ActionMouseEnter(object sender, object data, MouseEventArgs e)
        {
            try
            {
                ConnecterPopup.PlacementRectangle = new Rect(e.GetPosition(scrollView), new Size(ConnecterPopup.ActualWidth, ConnecterPopup.ActualHeight));
                Sound_Connector soundConnector = (Sound_Connector)((DXConnecter)sender).DataContext;
                PopupTextBlock.Text = soundConnector.Actions[(int)Convert.ToUInt32(data)].Full_Name;
                ConnecterPopup.IsOpen = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Wraps a Sound_Node in a DXNode and hooks drop, selection and dragging.
        /// UserControl_DataContextChanged, Node_Click and PasteExecuted all create nodes through
        /// here.
        /// </summary>
        private DXNode CreateNodeForData(Sound_Node soundNode)
        {
            var node = new DXNode
            {
                DataContext = soundNode,
                // A sound dragged from the sound table or the desktop is taken by Node_Drop; the
                // start node is switched off again when the slot is loaded.
                AllowDrop = true,
            };
            node.Drop += Node_Drop;
            node.Selected += CanvasChild_Selected;
            node.Dragging += Node_Dragging;
            return node;
        }

        /// <summary>
        /// Keeps at most one element selected by clicking: every node and connector other than the
        /// sender is deselected. Passing null as the sender, as a plain canvas click does,
        /// deselects everything.
        /// </summary>
        private void CanvasChild_Selected(object sender, object data)
        {
            foreach (UIElement item in canvas.Children)
            {
                // The sender's own Select flag is left untouched, since the element sets it itself
                // before raising Selected.
                if (item != sender)
                {
                    if (item is DXNode && ((DXNode)item).Select)
                    {
                        ((DXNode)item).Select = false;
                    }
                    if (item is DXConnecter && ((DXConnecter)item).Select)
                    {
                        ((DXConnecter)item).Select = false;
                    }
                }
            }
            // Listeners get the element that stayed selected, or null when everything was cleared.
            ItemSelectChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Runs after one end of a connector is dragged. data is the index of the dragged point in
        /// connecter.Paths; 0 is the start end, and any other index is treated as the out end.
        /// </summary>
        private void Connecter_DragCompleted(object sender, object data)
        {
            DXConnecter connecter = (DXConnecter)sender;
            Sound_Connector soundConnector = (Sound_Connector)connecter.DataContext;
            // For a connector with a four-point path, dragging the out end gives an index of 3,
            // and the partner point found below is index 2.
            int paths_index = (int)data;
            Sound_Node? node = NodeForPoint(connecter.Paths[paths_index]);
            // An end dropped away from every node is detached: its node ID becomes -1 and the
            // connector is no longer Full.
            if (node == null)
            {
                if (paths_index == 0)
                {
                    soundConnector.Node_ID = -1;
                }
                else
                {
                    soundConnector.OUT_Node_ID = -1;
                }
                connecter.Full = false;

                return;
            }
            int other_index;
            Rect adjacentNodePath;
            // The dragged end is snapped toward its neighbour. That neighbour is the next bend
            // point when the path has more than two points, otherwise the node or loose point at
            // the far end.
            if (paths_index == 0)
            {
                other_index = 1;
                soundConnector.Node_ID = node.Node_ID;
                // With three or more points, the neighbour is Path[1] as a zero-size rect. With
                // two points, it is the out node's rect, or the last path point if no out node is
                // attached yet.
                adjacentNodePath = soundConnector.Path.Length > 2 ? new Rect(soundConnector.Path[other_index].Path_Point, new Size()) :
                (soundConnector.OUT_Node == null ? new Rect(soundConnector.Path.Last().Path_Point, new Size()) : soundConnector.OUT_Node.rect);
            }
            else
            {
                // The dragged out end pairs with the point before the last, or with the start
                // point (index 0) when the path is a single segment.
                other_index = (soundConnector.Path.Length > 2) ? soundConnector.Path.Length - 2 : 0;
                soundConnector.OUT_Node_ID = node.Node_ID;
                adjacentNodePath = (soundConnector.Path.Length > 2) ? new Rect(soundConnector.Path[other_index].Path_Point, new Size()) :
                (soundConnector.Node == null ? new Rect(soundConnector.Path.First().Path_Point, new Size()) : soundConnector.Node.rect);
            }
            // findClosestPoints returns the nearest pair between the node's rect and the
            // neighbour. Both the data path and the drawn Paths get the same two points, so they
            // stay in sync.
            var otherPoints = findClosestPoints(node.rect, adjacentNodePath);
            soundConnector.Path[paths_index].Path_Point = otherPoints.Item1;
            soundConnector.Path[other_index].Path_Point = otherPoints.Item2;
            connecter.Paths[paths_index] = otherPoints.Item1;
            connecter.Paths[other_index] = otherPoints.Item2;

            // A connector counts as Full only when both its start and out nodes resolve. This
            // result relies on Node and OUT_Node following the IDs set above.
            connecter.Full = (soundConnector.Node != null && soundConnector.OUT_Node != null);
        }

        /// <summary>
        /// Sets a node's sound from a drop. A SoundFileTools object from within the app is
        /// preferred, and a Windows file drop is the fallback.
        /// </summary>
        private void Node_Drop(object sender, DragEventArgs e)
        {
            Sound_Node soundNode = (Sound_Node)((DXNode)sender).DataContext;
            // GetData returns null when the drop holds no SoundFileTools, which sends control to
            // the file-drop branch.
            SoundFileTools? fileTools = (SoundFileTools)e.Data.GetData(typeof(SoundFileTools));
            if (fileTools != null)
            {
                soundNode.File_ID = fileTools.File_ID;
                soundNode.File_Flag = fileTools.File_Flag;
            }
            else
            {
                // Each dropped file is added to the data set. The node keeps the ID of the last
                // file whose AddSoundFile call returned a non-empty result.
                string[]? fileList = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (fileList != null)
                {
                    for (int i = 0; i < fileList.Length; i++)
                    {
                        var file_path = fileList[i];
                        // A non-empty return is parsed as a ushort file ID. File_Flag is then read
                        // from the matching SoundFiles entry, and First throws if that entry is
                        // missing.
                        var path = Sound.dataSet.AddSoundFile(file_path);
                        if (path.Length > 0)
                        {
                            soundNode.File_ID = Convert.ToUInt16(path);
                            soundNode.File_Flag = Sound.dataSet.SoundFiles.First(s => s.File_ID == soundNode.File_ID).File_Flag;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While a node moves, every connector attached to it re-snaps the end at that node. Only
        /// that end point and its partner point are rewritten, both in the data and in the drawn
        /// Paths.
        /// </summary>
        private void Node_Dragging(object sender, EventArgs e)
        {
            Sound_Node soundNode = (Sound_Node)((DXNode)sender).DataContext;
            foreach (UIElement? item in canvas.Children)
            {
                if (item is DXConnecter connecter)
                {
                    Sound_Connector soundConnector = (Sound_Connector)connecter.DataContext;
                    int index;
                    int otherIndex = 0;
                    Rect otherNodePath, otherPath;
                    // The moved node is the start node: point 0 is snapped against Path[1], or
                    // against the far node or last point on a one-segment path.
                    if (soundConnector.Node_ID == soundNode.Node_ID)
                    {
                        index = 0;
                        otherIndex = 1;
                        otherNodePath = soundConnector.Node.rect;
                        otherPath = (soundConnector.Path.Length > 2) ? new Rect(soundConnector.Path[otherIndex].Path_Point, new Size()) :
                            (soundConnector.OUT_Node == null ? new Rect(soundConnector.Path.Last().Path_Point, new Size()) : soundConnector.OUT_Node.rect);
                        var points1 = findClosestPoints(otherNodePath, otherPath);
                        soundConnector.Path[index].Path_Point = points1.Item1;
                        soundConnector.Path[otherIndex].Path_Point = points1.Item2;
                        connecter.Paths[index] = points1.Item1;
                        connecter.Paths[otherIndex] = points1.Item2;
                    }
                    // This is checked separately from the start case, so a connector whose start
                    // and out are both this node gets both ends updated.
                    if (soundConnector.OUT_Node_ID == soundNode.Node_ID)
                    {
                        index = soundConnector.Path.Length - 1;
                        otherIndex = soundConnector.Path.Length - 2;
                        otherNodePath = soundConnector.OUT_Node.rect;
                        otherPath = (soundConnector.Path.Length > 2) ? new Rect(soundConnector.Path[otherIndex].Path_Point, new Size()) :
                            (soundConnector.Node == null ? new Rect(soundConnector.Path.First().Path_Point, new Size()) : soundConnector.Node.rect);
                        var points2 = findClosestPoints(otherNodePath, otherPath);
                        soundConnector.Path[index].Path_Point = points2.Item1;
                        soundConnector.Path[otherIndex].Path_Point = points2.Item2;
                        connecter.Paths[index] = points2.Item1;
                        connecter.Paths[otherIndex] = points2.Item2;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the canvas from scratch whenever the slot changes. Clearing Children also drops
        /// any selection border or connect preview still on it. A null slot leaves the canvas
        /// empty.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Sound_Slot? soundSlot = (Sound_Slot)DataContext;
            canvas.Children.Clear();
            if (soundSlot == null) return;

            // Nodes are added before connectors. Later children draw on top in a Canvas, so
            // connector lines appear over the nodes.
            for (int i = 0; i < soundSlot.Nodes.Length; i++)
            {
                var soundNode = soundSlot.Nodes[i];
                var node = CreateNodeForData(soundNode);
                // The node whose ID matches Slot_StartNode takes no file drops.
                if (soundNode.Node_ID == soundSlot.Slot_StartNode)
                {
                    node.AllowDrop = false;
                }
                canvas.Children.Add(node);
            }

            // Connectors are created after all nodes. Their node IDs refer to slot data, not to
            // the DXNode elements.
            for (int i = 0; i < soundSlot.Connectors.Length; i++)
            {
                var soundConnector = soundSlot.Connectors[i];
                var connector = CreateConnecterForData(soundConnector);
                canvas.Children.Add(connector);
            }
        }
        #endregion
        #region scrollView

        /// <summary>
        /// Leaves connect mode. It restores the cursor, resets both preview lines, takes them off
        /// the canvas, and re-enables every child that Connecter_Click disabled.
        /// </summary>
        private void ClearConnecterLine()
        {
            Cursor = Cursors.Arrow;
            ConnecterInit = false;
            LastLine.X1 = 0;
            LastLine.X2 = 0;
            LastLine.Y1 = 0;
            LastLine.Y2 = 0;
            ConnecterLine.Points.Clear();
            ConnecterLine.DataContext = null;
            canvas.Children.Remove(LastLine);
            canvas.Children.Remove(ConnecterLine);
            // Every remaining child is re-enabled, including any connector just added while the
            // mode was on.
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                canvas.Children[i].IsEnabled = true;
            }
        }

        /// <summary>
        /// Resets the rubber band to zero size with no anchors. NaN is the unset value for the
        /// Canvas attached properties, so a stale anchor cannot position the next drag.
        /// </summary>
        private void ClearSelectionBorder()
        {
            SelectionBorderInit = false;
            selectionBorder.Width = 0;
            selectionBorder.Height = 0;
            Canvas.SetLeft(selectionBorder, double.NaN);
            Canvas.SetRight(selectionBorder, double.NaN);
            Canvas.SetTop(selectionBorder, double.NaN);
            Canvas.SetBottom(selectionBorder, double.NaN);
        }

        /// <summary>
        /// Adds a new node to the slot, placed 100 units right of and below the current scroll
        /// offset so it appears inside the visible area. Nothing happens without a slot.
        /// </summary>
        private void Node_Click(object sender, RoutedEventArgs e)
        {
            Sound_Slot? soundSlot = (Sound_Slot)DataContext;
            if (soundSlot == null) return;
            Sound_Node soundNode = soundSlot.AddNode();
            // With the view scrolled to (300, 0), the node lands at (400, 100).
            soundNode.Node_X = scrollView.HorizontalOffset + 100;
            soundNode.Node_Y = scrollView.VerticalOffset + 100;
            var node = CreateNodeForData(soundNode);
            canvas.Children.Add(node);
        }

        /// <summary>
        /// Enters connect mode. It puts both preview lines on the canvas and disables every child,
        /// preview lines included, so nodes and connectors stop reacting to clicks while points are
        /// picked.
        /// </summary>
        private void Connecter_Click(object sender, RoutedEventArgs e)
        {
            // Already in connect mode: the preview lines are on the canvas once.
            if (ConnecterInit) return;
            ConnecterInit = true;
            canvas.Children.Add(LastLine);
            canvas.Children.Add(ConnecterLine);
            // Disabling runs after the preview lines are added, so they are covered too.
            // ClearConnecterLine re-enables them.
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                canvas.Children[i].IsEnabled = false;
            }
        }

        /// <summary>
        /// In connect mode, this stretches LastLine from the last clicked point to the mouse.
        /// Otherwise it resizes the rubber band while the left button is held and the canvas has
        /// the mouse captured.
        /// </summary>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            //  只有在鼠标移动时才会直接查看状态
            if (ConnecterInit)
            {
                // No start node has been clicked yet, so there is nothing to stretch.
                if (ConnecterLine.Points.Count <= 0) return;
                Point P1 = ConnecterLine.Points.Last();
                Point P2 = e.GetPosition(canvas);
                LastLine.X1 = P1.X;
                LastLine.Y1 = P1.Y;
                LastLine.X2 = P2.X;
                LastLine.Y2 = P2.Y;
            }
            else
            {
                // Capture is taken only by a press on the canvas, so this branch does not run when
                // a drag starts on a child that handles the mouse itself.
                var cursor = e.LeftButton;
                if (cursor == MouseButtonState.Pressed && canvas.IsMouseCaptured)
                {
                    SelectionBorderInit = true;
                    //随着鼠标拖动，实时获取鼠标位置
                    var pointMouse = e.GetPosition(canvas);
                    Console.WriteLine(pointMouse);
                    // Signed distances from the press point. Their signs pick which corner of the
                    // band stays fixed at selectionStart.
                    double widthdis = pointMouse.X - selectionStart.X;
                    double heightdis = pointMouse.Y - selectionStart.Y;
                    selectionBorder.Width = Math.Abs(widthdis);
                    selectionBorder.Height = Math.Abs(heightdis);
                    // The anchors of the previous direction are dropped, or a stale Left/Top
                    // would win over the Right/Bottom set below once the drag crosses its start.
                    Canvas.SetLeft(selectionBorder, double.NaN);
                    Canvas.SetRight(selectionBorder, double.NaN);
                    Canvas.SetTop(selectionBorder, double.NaN);
                    Canvas.SetBottom(selectionBorder, double.NaN);
                    // Dragging right and down anchors Left and Top at the start. Dragging the
                    // other way anchors Right or Bottom, measured from the canvas edge. Example: a
                    // start of (100, 80) and a mouse at (60, 120) give Right = ActualWidth − 100,
                    // Top = 80 and width 40, so the band spans x 60 to 100.
                    if (widthdis >= 0 && heightdis >= 0)//左上
                    {
                        Canvas.SetLeft(selectionBorder, selectionStart.X);
                        Canvas.SetTop(selectionBorder, selectionStart.Y);
                    }
                    else if (widthdis >= 0 && heightdis < 0)//左下
                    {
                        Canvas.SetLeft(selectionBorder, selectionStart.X);
                        Canvas.SetBottom(selectionBorder, canvas.ActualHeight - selectionStart.Y);
                    }
                    else if (widthdis < 0 && heightdis >= 0)//右上
                    {
                        Canvas.SetRight(selectionBorder, canvas.ActualWidth - selectionStart.X);
                        Canvas.SetTop(selectionBorder, selectionStart.Y);
                    }
                    else if (widthdis < 0 && heightdis < 0)//右下
                    {
                        Canvas.SetRight(selectionBorder, canvas.ActualWidth - selectionStart.X);
                        Canvas.SetBottom(selectionBorder, canvas.ActualHeight - selectionStart.Y);
                    }
                }
            }
        }
        /// <summary>
        /// Finishes a rubber-band drag. Every node and connector is set selected if it meets the
        /// band and deselected if it does not, and then the band is removed. Capture is released
        /// first in every mode.
        /// </summary>
        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // 释放鼠标焦点
            canvas.ReleaseMouseCapture();
            // Connect mode and plain clicks leave the selection as it is.
            if (ConnecterInit) return;
            if (!SelectionBorderInit)
                return;

            // 获取橡皮筋在画布中的坐标
            Point borderPosition = selectionBorder.TransformToAncestor(canvas).Transform(new Point(0, 0));

            // The band's top-left comes from its rendered position, which is correct whichever
            // pair of anchors placed it.
            Rect selectionRect = new Rect(borderPosition.X, borderPosition.Y, selectionBorder.Width, selectionBorder.Height);

            // 遍历所有子元素，将相交的设为选中
            for (int i = 0; i < canvas.Children.Count; i++)
            {
                // Elements are tested by their layout bounds here, not by the node data's rect.
                UIElement element = canvas.Children[i];
                if (element is DXNode node)
                {
                    Point elementPosition = node.TransformToAncestor(canvas).Transform(new Point(0, 0));
                    Rect elementRect = new Rect(elementPosition.X, elementPosition.Y, node.Width, node.Height);
                    // A node only touching the band still counts, because IntersectsWith includes
                    // shared edges.
                    node.Select = selectionRect.IntersectsWith(elementRect);
                }
                else if (element is DXConnecter connecter)
                {
                    // A connector is selected when any segment of its drawn path meets the band.
                    bool intersect = PolylineIntersectsRect(connecter.Paths, selectionRect);
                    connecter.Select = intersect;
                }
            }

            if (double.IsNaN(Canvas.GetLeft(selectionBorder)))
            {
                Canvas.SetLeft(selectionBorder, ActualWidth - Canvas.GetRight(selectionBorder) - selectionBorder.ActualWidth);
            }
            if (double.IsNaN(Canvas.GetTop(selectionBorder)))
            {
                Canvas.SetTop(selectionBorder, ActualHeight - Canvas.GetBottom(selectionBorder) - selectionBorder.ActualHeight);
            }
            ClearSelectionBorder();
            canvas.Children.Remove(selectionBorder);
        }

        /// <summary>
        /// In connect mode, each click adds a point. A press elsewhere starts a rubber-band
        /// selection.
        /// </summary>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ConnecterInit)
            {
                Point P1 = e.GetPosition(canvas);
                // The first point counts only if it falls on a node. Clicks on empty canvas are
                // ignored until a start node is hit, and the node's ID is kept in the preview's
                // DataContext.
                if (ConnecterLine.Points.Count <= 0)//第一个点
                {
                    Sound_Node? node = NodeForPoint(P1);
                    if (node != null)
                    {
                        ConnecterLine.Points.Add(P1);
                        ConnecterLine.DataContext = node.Node_ID;
                    }
                }
                else
                {
                    // A later click always adds a bend point. It finishes the connector only when
                    // it lands on a node.
                    ConnecterLine.Points.Add(P1);
                    Sound_Node? node = NodeForPoint(P1);
                    if (node != null)
                    {
                        Sound_Slot? soundSlot = (Sound_Slot)DataContext;
                        if (soundSlot == null) return;
                        // The start ID was boxed as the node's Node_ID, so it is unboxed back as
                        // ushort here.
                        ushort node_id = (ushort)ConnecterLine.DataContext;
                        Sound_Connector soundConnector = soundSlot.AddConnector();
                        soundConnector.Node_ID = node_id;
                        soundConnector.OUT_Node_ID = node.Node_ID;
                        // Two points means the start and end clicks with no bends, so both ends
                        // are snapped between the two node rects. With bends, each end is snapped
                        // toward its neighbouring bend point.
                        if (ConnecterLine.Points.Count < 3)
                        {
                            var points = findClosestPoints(soundConnector.Node.rect, soundConnector.OUT_Node.rect);
                            ConnecterLine.Points[0] = points.Item1;
                            ConnecterLine.Points[1] = points.Item2;
                        }
                        else
                        {
                            // Only Item1 of each pair is used: the point on the node's edge. The
                            // bend points themselves stay where they were clicked.
                            var points_1 = findClosestPoints(soundConnector.Node.rect, new Rect(ConnecterLine.Points[1], new Size()));
                            var points_2 = findClosestPoints(soundConnector.OUT_Node.rect, new Rect(ConnecterLine.Points[ConnecterLine.Points.Count - 2], new Size()));
                            ConnecterLine.Points[0] = points_1.Item1;
                            ConnecterLine.Points[ConnecterLine.Points.Count - 1] = points_2.Item1;
                        }
                        foreach (var item in ConnecterLine.Points)
                        {
                            soundConnector.Insert_Path(item);
                        }
                        // Every connector made here gets one judgment with these fixed arguments
                        // before it is shown.
                        soundConnector.Add_Judgment(0xFF, 0x00, 0x00);
                        var connect = CreateConnecterForData(soundConnector);
                        canvas.Children.Add(connect);

                        // Leaving connect mode after one connector means each connector needs a
                        // fresh click on the connect button.
                        ClearConnecterLine();
                    }
                }
                return;
            }
            // A press on empty canvas clears any selection before the band starts.
            CanvasChild_Selected(null, null);
            selectionStart = e.GetPosition(canvas);
            ClearSelectionBorder();
            // The border may still be a child after a click without a drag, so it is added only if
            // absent.
            if (!canvas.Children.Contains(selectionBorder))
            {
                canvas.Children.Add(selectionBorder);
            }
            // CaptureMouse - 获取鼠标焦点，并阻止任何其他Uiement获取鼠标捕获
            canvas.CaptureMouse();

        }

        /// <summary>
        /// Returns the data of the first node, in child order, whose stored rect contains the
        /// point, or null. It reads Sound_Node.rect rather than the element's layout bounds.
        /// </summary>
        private Sound_Node? NodeForPoint(Point p)
        {
            foreach (UIElement item in canvas.Children)
            {
                if (item is DXNode node)
                {
                    if (node.DataContext is Sound_Node sound_Node)
                    {
                        if (sound_Node.rect.Contains(p))
                        {
                            return sound_Node;
                        }
                    }
                }
            }
            return null;
        }

        #region 碰撞检测
        /// <summary>
        /// A path with fewer than two points has no segments and never intersects.
        /// </summary>
        private bool PolylineIntersectsRect(PointCollection polylinePoints, Rect rect)
        {
            for (int i = 0; i < polylinePoints.Count - 1; i++)
            {
                var line1 = polylinePoints[i];
                var line2 = polylinePoints[i + 1];
                var intersect = LineIntersectsRect(line1, line2, rect);
                if (intersect)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests whether a segment meets a rectangle. It rejects by bounding box first, accepts if
        /// the start lies inside, and otherwise checks for a crossing with any of the four edges.
        /// </summary>
        private bool LineIntersectsRect(Point start, Point end, Rect rect)
        {
            // Segments whose bounding box lies entirely to one side of the rect are rejected
            // without further math.
            if (Math.Min(start.X, end.X) > rect.Right || Math.Max(start.X, end.X) < rect.Left || Math.Min(start.Y, end.Y) > rect.Bottom || Math.Max(start.Y, end.Y) < rect.Top)
            {
                return false;
            }

            // A segment lying wholly inside crosses no edge, so the start-inside check is what
            // catches it.
            if (start.X >= rect.Left && start.X <= rect.Right && start.Y >= rect.Top && start.Y <= rect.Bottom)
            {
                return true;
            }

            // If the start is outside but the segment reaches the rect, it must cross at least one
            // edge.
            return LineIntersectsLine(start, end, new Point(rect.Left, rect.Top), new Point(rect.Right, rect.Top))
                || LineIntersectsLine(start, end, new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom))
                || LineIntersectsLine(start, end, new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom))
                || LineIntersectsLine(start, end, new Point(rect.Left, rect.Bottom), new Point(rect.Left, rect.Top));
        }

        /// <summary>
        /// Intersects two segments by writing each line as A·x + B·y = C and solving with Cramer's
        /// rule, then checking that the solution lies within both segments' bounding boxes.
        /// </summary>
        private bool LineIntersectsLine(Point line1Start, Point line1End, Point line2Start, Point line2End)
        {
            double A1 = line1End.Y - line1Start.Y;
            double B1 = line1Start.X - line1End.X;
            double C1 = A1 * line1Start.X + B1 * line1Start.Y;

            double A2 = line2End.Y - line2Start.Y;
            double B2 = line2Start.X - line2End.X;
            double C2 = A2 * line2Start.X + B2 * line2Start.Y;

            // A zero determinant means the lines are parallel or collinear. Such pairs are
            // reported as not crossing, even if they overlap.
            double determinant = A1 * B2 - A2 * B1;

            if (determinant == 0)
            {
                return false;
            }

            // Example: (0,0)–(10,10) and (0,10)–(10,0) give A1 = 10, B1 = −10, C1 = 0, A2 = −10,
            // B2 = −10, C2 = −100, and determinant −200. That yields x = 5, y = 5.
            double x = (B2 * C1 - B1 * C2) / determinant;
            double y = (A1 * C2 - A2 * C1) / determinant;

            // The crossing point must lie inside both segments' ranges on both axes, ends
            // included.
            return x >= Math.Min(line1Start.X, line1End.X) && x <= Math.Max(line1Start.X, line1End.X) &&
                   y >= Math.Min(line1Start.Y, line1End.Y) && y <= Math.Max(line1Start.Y, line1End.Y) &&
                   x >= Math.Min(line2Start.X, line2End.X) && x <= Math.Max(line2Start.X, line2End.X) &&
                   y >= Math.Min(line2Start.Y, line2End.Y) && y <= Math.Max(line2Start.Y, line2End.Y);
        }

        #endregion
        /// <summary>
        /// In connect mode the cursor becomes a cross over the canvas.
        /// </summary>
        private void Canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            if (ConnecterInit)
            {
                Cursor = Cursors.Cross;
                return;
            }
        }
        private void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            if (ConnecterInit)
            {
                Cursor = Cursors.Arrow;
                return;
            }
        }

        /// <summary>
        /// A right click in connect mode abandons the connector being drawn, and no slot data is
        /// changed.
        /// </summary>
        private void Canvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ConnecterInit)
            {
                ClearConnecterLine();
                return;
            }

        }
        #endregion
        #region 节点连接
        /// <summary>
        /// Returns the closest pair of points between two rects: Item1 on rect1 and Item2 on rect2.
        /// Overlapping or touching rects give one shared point for both items.
        /// </summary>
        private Tuple<Point, Point> findClosestPoints(Rect rect1, Rect rect2)
        {
            Point point1 = new Point(), point2 = new Point();
            // Example of overlap: rect1 (0,0,100,50) and rect2 (80,20,100,50) give the shared
            // point (max(0,80), min(50,70)) = (80,50).
            if (rectanglesOverlap(rect1, rect2))
            {
                point1 = point2 = new Point(
                       Math.Max(rect1.TopLeft.X, rect2.TopLeft.X),
                       Math.Min(rect1.BottomRight.Y, rect2.BottomRight.Y)
                       );
                return Tuple.Create(point1, point2);
            }
            // Every corner of rect1 is tried against every edge of rect2, and then the reverse.
            // The strict comparison keeps the first pair found on ties. Example: (0,0,10,10) and
            // (20,0,10,10) give ((10,0),(20,0)) at a distance of 10.
            double distance = double.MaxValue;
            var rect1Corners = GetRectangleCorners(rect1);
            var rect2Edges = GetRectangleEdges(rect2);
            foreach (var corner in rect1Corners)
            {
                foreach (var edge in rect2Edges)
                {
                    var closestPoint = ClosestPointOnLineSegment(edge, corner);
                    var newDistance = PointToPointDistance(corner, closestPoint);
                    if (newDistance < distance)
                    {
                        distance = newDistance;
                        point1 = corner;
                        point2 = closestPoint;
                    }
                }
            }

            // 矩形2的每个角到矩形1的每条边的最近点
            var rect2Corners = GetRectangleCorners(rect2);
            // A zero-size rect, as used for a bend point, has zero-length edges. These give a NaN
            // distance in the loop above that never wins, so this loop, from its corner to rect1's
            // edges, supplies the result.
            var rect1Edges = GetRectangleEdges(rect1);
            foreach (var corner in rect2Corners)
            {
                foreach (var edge in rect1Edges)
                {
                    var closestPoint = ClosestPointOnLineSegment(edge, corner);
                    var newDistance = PointToPointDistance(closestPoint, corner);
                    if (newDistance < distance)
                    {
                        distance = newDistance;
                        point1 = closestPoint;
                        point2 = corner;
                    }
                }
            }
            return Tuple.Create(point1, point2);
        }

        /// <summary>
        /// Edges run clockwise from the top-left: top, right, bottom, left.
        /// </summary>
        private static LineGeometry[] GetRectangleEdges(Rect rect)
        {
            // 使用LineGeometry表示矩形的边
            return new LineGeometry[]
            {
                new LineGeometry(rect.TopLeft, new Point(rect.BottomRight.X, rect.TopLeft.Y)),
                new LineGeometry(new Point(rect.BottomRight.X, rect.TopLeft.Y), rect.BottomRight),
                new LineGeometry(rect.BottomRight, new Point(rect.TopLeft.X, rect.BottomRight.Y)),
                new LineGeometry(new(rect.TopLeft.X, rect.BottomRight.Y), rect.TopLeft)
            };
        }

        /// <summary>
        /// Projects the point onto the segment's line, then clamps the parameter to the segment so
        /// the result never falls beyond either end.
        /// </summary>
        private static Point ClosestPointOnLineSegment(LineGeometry line, Point point)
        {
            Point start = line.StartPoint;
            Point end = line.EndPoint;

            // t is the projection's position along the segment: 0 at the start and 1 at the end. A
            // zero-length segment divides by zero here.
            double t = ((point.X - start.X) * (end.X - start.X) + (point.Y - start.Y) * (end.Y - start.Y)) /
                        ((end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y));
            // Clamping maps a projection past either end onto that endpoint. For a segment from
            // (0,0) to (10,0) and the point (15,3), t = 1.5 becomes 1, giving (10,0).
            t = Math.Max(0, Math.Min(1, t));
            return new Point(start.X + t * (end.X - start.X), start.Y + t * (end.Y - start.Y));
        }

        /// <summary>
        /// Corners in the same clockwise order as the edges: top-left, top-right, bottom-right,
        /// bottom-left.
        /// </summary>
        private Point[] GetRectangleCorners(Rect rect)
        {
            return new Point[]
            {
                new Point(rect.TopLeft.X,rect.TopLeft.Y),
                new Point(rect.BottomRight.X,rect.TopLeft.Y),
                new Point(rect.BottomRight.X,rect.BottomRight.Y),
                new Point(rect.TopLeft.X,rect.BottomRight.Y)
            };
        }

        /// <summary>
        /// Rects that only share an edge or a corner count as overlapping, since the comparisons
        /// are strict.
        /// </summary>
        private bool rectanglesOverlap(Rect rect1, Rect rect2)
        {
            return !(rect1.BottomRight.X < rect2.TopLeft.X
                  || rect1.TopLeft.X > rect2.BottomRight.X
                  || rect1.BottomRight.Y < rect2.TopLeft.Y
                  || rect1.TopLeft.Y > rect2.BottomRight.Y
                  );
        }

        /// <summary>
        /// Plain Euclidean distance, used only for comparing candidate pairs.
        /// </summary>
        private double PointToPointDistance(Point p1, Point p2)
        {
            // 计算两点之间的距离
            return Math.Sqrt((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y));
        }
        #endregion
        #region MainView
        /// <summary>
        /// Wires the standard select-all, delete, copy and paste commands to handlers, so keyboard
        /// shortcuts and the context menu share code. Delete, copy and paste have CanExecute
        /// checks.
        /// </summary>
        public DXCustomPanelConrtrol()
        {
            InitializeComponent();
            // 实例化命令绑定
            CommandBinding selectAllCommand = new CommandBinding(ApplicationCommands.SelectAll, SelectAllExecuted);
            CommandBinding deleteCommand = new CommandBinding(ApplicationCommands.Delete, DeleteExecuted, DeleteCanExecute);
            CommandBinding copyCommand = new CommandBinding(ApplicationCommands.Copy, CopyExecuted, CopyCanExecute);
            CommandBinding pasteCommand = new CommandBinding(ApplicationCommands.Paste, PasteExecuted, PasteCanExecute);
            CommandBindings.Add(selectAllCommand);
            CommandBindings.Add(deleteCommand);
            CommandBindings.Add(copyCommand);
            CommandBindings.Add(pasteCommand);

            // Test-run ticks from dxsound_test are forwarded to the nodes.
            dxsound_test.testEvent += Dxsound_test_testEvent;
        }

        /// <summary>
        /// Passes each tick to every node on the canvas, by reference, in child order.
        /// </summary>
        private void Dxsound_test_testEvent(DXSoundTestTask sender, EventArgs e)
        {
            // The graph only moves while the test runs; a speed or direction change made while it
            // is stopped, and the last event after Stop, only refresh the test view.
            if (!sender.is_Run) return;
            // Connectors ignore the tick; only DXNode elements take part.
            foreach (var item in canvas.Children)
            {
                if (item is DXNode dxNode)
                {
                    dxNode.Node_Sound_Test(ref sender);
                }
            }
        }
        #region CommandBindingFun
        /// <summary>
        /// Select-all and delete reuse the context-menu handlers with null arguments, which those
        /// handlers do not read.
        /// </summary>
        private void SelectAllExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SelectAllMenuItem_Click(null, null);
        }

        private void DeleteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteMenuItem_Click(null, null);
        }

        /// <summary>
        /// Delete is available only when something other than the node with ID 0 is selected.
        /// </summary>
        private void DeleteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = HaveSelected();
        }

        /// <summary>
        /// Puts the current slot's ID and the IDs of the selected nodes and connectors on the
        /// clipboard. A plain copy clears any pending cut.
        /// </summary>
        private void CopyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            cutPending = false;
            List<UIElement> itemList = GetCanvansSelectedElement();
            Sound_Slot? soundSlot = (Sound_Slot)DataContext;
            StringCollection nodeIds = new StringCollection();
            StringCollection connectIds = new StringCollection();
            foreach (UIElement item in itemList)
            {
                if (item is DXNode dxNode)
                {
                    Sound_Node soundNode = (Sound_Node)dxNode.DataContext;
                    nodeIds.Add(soundNode.Node_ID.ToString());
                }
                if (item is DXConnecter dxConnecter)
                {
                    Sound_Connector soundConnector = (Sound_Connector)dxConnecter.DataContext;
                    connectIds.Add(soundConnector.Connector_ID.ToString());
                }
            }
            // Only IDs are stored. Paste reads the live slot data, so edits made between copy and
            // paste show up in what is pasted.
            Clipboard.Clear();
            DataObject copiedData = new DataObject();
            copiedData.SetData("slot", soundSlot.Slot_ID.ToString());
            copiedData.SetData("node", nodeIds);
            copiedData.SetData("connecter", connectIds);
            Clipboard.SetDataObject(copiedData);
        }

        private void CopyCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = HaveSelected();
        }

        /// <summary>
        /// Recreates the copied nodes and connectors in the current slot. It finds the source slot
        /// by ID, clones each matched element, and remaps connector ends to the new node IDs. After
        /// a cut, it then deletes the originals.
        /// </summary>
        private void PasteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            IDataObject copiedData = Clipboard.GetDataObject();
            string slot_key = (string)copiedData.GetData("slot", true);
            StringCollection nodeIds = (StringCollection)copiedData.GetData("node", true);
            StringCollection connectIds = (StringCollection)copiedData.GetData("connecter", true);
            foreach (string item in nodeIds)
            {
                Console.WriteLine(item);
            }
            foreach (string item in connectIds)
            {
                Console.WriteLine(item);
            }
            Sound_Slot? soundSlot = (Sound_Slot)DataContext;
            Sound_Slot copySlot = null;
            // The source slot is matched by comparing IDs as strings. If no slot matches, the
            // paste does nothing.
            foreach (var item in Sound.dataSet.Slots)
            {
                if (item.Slot_ID.ToString().Equals(slot_key))
                {
                    copySlot = item;
                    break;
                }
            }
            // From here, copyNodes and newNodes grow in step, and so do copyConnectors and
            // newConnectors. An original and its clone always share an index, and the remapping
            // below depends on that.
            if (copySlot == null) return;
            List<Sound_Node> copyNodes = new List<Sound_Node>();
            List<Sound_Connector> copyConnectors = new List<Sound_Connector>();
            List<Sound_Node> newNodes = new List<Sound_Node>();
            List<Sound_Connector> newConnectors = new List<Sound_Connector>();
            // IDs with no matching node in the source slot are skipped, and no new node is made
            // for them.
            foreach (var item in nodeIds)
            {
                foreach (var node in copySlot.Nodes)
                {
                    if (node.Node_ID.ToString().Equals(item))
                    {
                        copyNodes.Add(node);
                        Sound_Node newNode = soundSlot.AddNode();
                        {
                            // The clone keeps the original's rect, so it appears exactly on top of
                            // the original.
                            newNode.rect = node.rect;
                            newNode.File_ID = node.File_ID;
                            newNode.File_Flag = node.File_Flag;
                            newNode.Is_Loop = node.Is_Loop;
                            newNode.Repeat_Amount = node.Repeat_Amount;
                            newNode.Sound_Volume = node.Sound_Volume;
                            // A name still in the "Node {ID}" form is not copied, so the clone
                            // keeps the name AddNode gave it.
                            if (!node.Node_Name.Equals(($"Node {node.Node_ID}")))
                            {
                                newNode.Node_Name = node.Node_Name;
                            }
                        }
                        newNodes.Add(newNode);
                        break;
                    }
                }
            }

            // Each connector clone copies the path points, judgments and actions of its original.
            foreach (var item in connectIds)
            {
                foreach (var connect in copySlot.Connectors)
                {
                    if (connect.Connector_ID.ToString().Equals(item))
                    {
                        copyConnectors.Add(connect);
                        Sound_Connector newConnector = soundSlot.AddConnector();
                        {
                            // An end at node 0 is set to 0. Ends at other nodes are filled by the
                            // remapping loop below, or left as AddConnector set them.
                            if (connect.Node_ID == 0)
                            {
                                newConnector.Node_ID = 0;
                            }
                            if (connect.OUT_Node_ID == 0)
                            {
                                newConnector.OUT_Node_ID = 0;
                            }
                            // Path points are copied as they are, so a pasted connector lies on
                            // top of its original.
                            foreach (var path in connect.Path)
                            {
                                newConnector.Insert_Path(path.Path_Point);
                            }
                            foreach (var judge in connect.Judgments)
                            {
                                newConnector.Add_Judgment(judge.Register_Type, judge.Operation_Type, judge.Parameter_Type, judge.Parameter_Value);
                            }
                            foreach (var action in connect.Actions)
                            {
                                newConnector.Add_Action(action.Register_Type, action.Operation_Type, action.Parameter_Type, action.Parameter_Value);
                            }
                        }
                        newConnectors.Add(newConnector);
                        break;
                    }
                }
            }
            // Example: copying nodes 3 and 5 as new nodes 8 and 9 turns a copied connector 3→5
            // into 8→9, found through the shared list indexes.
            foreach (var item in copyConnectors)
            {
                var index = copyConnectors.IndexOf(item);
                if (item.Node_ID > 0)
                {
                    foreach (var node in copyNodes)
                    {
                        var index2 = copyNodes.IndexOf(node);
                        if (item.Node_ID == node.Node_ID)
                        {
                            newConnectors[index].Node_ID = newNodes[index2].Node_ID;
                        }
                    }
                }
                if (item.OUT_Node_ID > 0)
                {
                    foreach (var node in copyNodes)
                    {
                        var index2 = copyNodes.IndexOf(node);
                        if (item.OUT_Node_ID == node.Node_ID)
                        {
                            newConnectors[index].OUT_Node_ID = newNodes[index2].Node_ID;
                        }
                    }
                }
            }
            // New elements are added only after all data exists, nodes before connectors, as on
            // load.
            foreach (var item in newNodes)
            {
                var node = CreateNodeForData(item);
                canvas.Children.Add(node);
            }
            foreach (var item in newConnectors)
            {
                var connector = CreateConnecterForData(item);
                canvas.Children.Add(connector);
            }
            // For a cut, the originals are deleted only now, after their copies exist.
            if (cutPending)
            {
                cutPending = false;
                // Only elements on this canvas whose data is among the originals are removed. If
                // the cut came from another slot, the slot data below is still deleted.
                foreach (var item in canvas.Children.OfType<FrameworkElement>().Where(c => copyNodes.Contains(c.DataContext as Sound_Node) || copyConnectors.Contains(c.DataContext as Sound_Connector)).ToList())
                {
                    canvas.Children.Remove(item);
                }
                // Connectors are deleted from the source slot before the nodes they may point to.
                copyConnectors.ForEach(item => copySlot.DeleteConnector(item));
                copyNodes.ForEach(item => copySlot.DeleteNode(item));
                // The cut IDs are gone; a second paste must not pick up nodes that reuse them.
                Clipboard.Clear();
                ItemSelectChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Paste is offered whenever the clipboard has a "slot" entry, whether or not that slot
        /// still exists.
        /// </summary>
        private void PasteCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            string slot_key = (string)Clipboard.GetDataObject().GetData("slot", true);
            e.CanExecute = slot_key != null;
        }
        #endregion
        #region ContextMenu
        /// <summary>
        /// The clipboard holds only IDs, so a cut copies them and the originals are deleted by
        /// the next paste, once their copies exist.
        /// </summary>
        private bool cutPending;
        /// <summary>
        /// Copies first, then marks the copy as a cut. The order matters because CopyExecuted
        /// clears cutPending.
        /// </summary>
        private void CutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CopyExecuted(null, null);
            cutPending = true;
        }

        private void CopyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            CopyExecuted(null, null);
        }

        /// <summary>
        /// Without a "slot" entry on the clipboard, the menu paste does nothing.
        /// </summary>
        private void PasteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if ((string)Clipboard.GetDataObject().GetData("slot", true) == null) return;
            PasteExecuted(null, null);
        }

        private void SelectAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            foreach (UIElement item in canvas.Children)
            {
                if (item is DXNode node)
                {
                    node.Select = true;
                }
                if (item is DXConnecter connect)
                {
                    connect.Select = true;
                }
            }
        }

        /// <summary>
        /// Removes each selected element from the canvas and deletes its data from the slot. The
        /// node with ID 0 is never in the list.
        /// </summary>
        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var elements = GetCanvansSelectedElement();
            Sound_Slot? soundSlot = (Sound_Slot)DataContext;
            foreach (UIElement item in elements)
            {
                if (item is DXNode node)
                {
                    Sound_Node soundNode = (Sound_Node)node.DataContext;
                    canvas.Children.Remove(node);
                    soundSlot.DeleteNode(soundNode);
                }
                if (item is DXConnecter element)
                {
                    Sound_Connector connector = (Sound_Connector)element.DataContext;
                    canvas.Children.Remove(element);
                    soundSlot.DeleteConnector(connector);
                }
            }
            // Listeners are told the selection changed, with no sender.
            ItemSelectChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// Copy, cut and delete are enabled each time the menu opens. Paste is left to
        /// PasteMenuItem_Click's own check.
        /// </summary>
        private void contextMenu_Opened(object sender, RoutedEventArgs e)
        {
            bool sl = HaveSelected();
            CopyMenuItem.IsEnabled = sl;
            CutMenuItem.IsEnabled = sl;
            DeleteMenuItem.IsEnabled = sl;
        }
        #endregion

        /// <summary>
        /// Collects the selected nodes and connectors in child order for copy and delete.
        /// </summary>
        private List<UIElement> GetCanvansSelectedElement()
        {
            List<UIElement> uIElements = new List<UIElement>();
            foreach (UIElement item in canvas.Children)
            {
                if (item is DXNode node && node.Select)
                {
                    // The node with ID 0 is never returned, so it cannot be copied, cut or
                    // deleted.
                    if (((Sound_Node)node.DataContext).Node_ID == 0) continue;
                    uIElements.Add(node);
                }
                if (item is DXConnecter connecter && connecter.Select)
                {
                    uIElements.Add(connecter);
                }
            }
            return uIElements;
        }

        /// <summary>
        /// True as soon as one selected connector, or one selected node other than ID 0, is found.
        /// It uses the same rule as GetCanvansSelectedElement.
        /// </summary>
        private bool HaveSelected()
        {
            bool sl = false;
            foreach (UIElement item in canvas.Children)
            {
                if (item is DXNode node && node.Select)
                {
                    if (node.DataContext is Sound_Node soundNode && soundNode.Node_ID != 0)
                    {
                        sl = true;
                        break;
                    }
                }
                if (item is DXConnecter connecter && connecter.Select)
                {
                    sl = true;
                    break;
                }
            }
            return sl;
        }
        #endregion
    }
}
