/*
 * A sound-file list that turns user gestures into events for its host. Files dropped on the list
 * are passed on as file-drop data through DragEvent. Context-menu clicks report the selected row
 * index through the Play, Stop and Delete events. A drag out of the list happens in two steps: a
 * left-button press records the row under the pointer in _draggedItem, and a later mouse move with
 * the button still held starts a move drag of the selected item's FileName, then clears the field.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace dorviRo.View
{
    public partial class DXSoundListView : DXBaseView
    {
        /// <summary>
        /// Set by the left-button press hit test and cleared after each drag; a non-null value lets
        /// the next held-button move start a drag.
        /// </summary>
        private UIElement _draggedItem;
        public DXSoundListView()
        {
            InitializeComponent();
        }
        public event CallBackEvent DragEvent;
        public event CallBackEvent OpenSoundFileEvent;
        public event ItemIndexCallBackEvent PlayEvent;
        public event ItemIndexCallBackEvent StopEvent;
        public event ItemIndexCallBackEvent DeleteEvent;
        private void listView_DragOver(object sender, DragEventArgs e)
        {
            
        }

        private void listView_Drop(object sender, DragEventArgs e)
        {
            // The file-drop payload is forwarded as is; GetData returns null when the dropped data
            // has no file-drop format.
            this.DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), null);
        }

        private void listView_MouseMove(object sender, MouseEventArgs e)
        {
            if (null!=_draggedItem && e.LeftButton == MouseButtonState.Pressed)
            {
                // FileName is looked up at run time on whatever object the selected row is bound
                // to.
                dynamic item= listView.SelectedItem;
                var data = new DataObject(DataFormats.FileDrop, item.FileName);
                // DoDragDrop returns only when the drag ends, so the field is cleared after either
                // a drop or a cancel, and one press yields at most one drag.
                DragDrop.DoDragDrop(_draggedItem, data, DragDropEffects.Move);
                _draggedItem = null;
            }
        }

        private void StopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when no row is selected.
            this.StopEvent?.Invoke(listView.SelectedIndex);
        }

        private void PlayMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.PlayEvent?.Invoke(listView.SelectedIndex);
        }

        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteEvent?.Invoke(listView.SelectedIndex);
        }

        private void OpenSoundFile_Click(object sender, RoutedEventArgs e)
        {
            this.OpenSoundFileEvent?.Invoke(null, null);
        }

        private void listView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
              System.Windows.Point pt = e.GetPosition(listView);
              // The hit test at the press point usually lands on a row's inner visual, such as its
              // text, so the search below climbs to the enclosing row; a press on empty space
              // leaves _draggedItem unchanged.
              HitTestResult hitTestResult = VisualTreeHelper.HitTest(listView, pt);
              if (null != hitTestResult)
              {
                    System.Windows.Controls.ListViewItem draggedItem = FindAncestor<System.Windows.Controls.ListViewItem>(hitTestResult.VisualHit);
                    if (null != draggedItem)
                    {
                        _draggedItem = draggedItem;
                    }
              }    
        }
        /// <summary>
        /// Walks visual parents from current up to the root and returns the first node of type T,
        /// current itself included, or null when there is none.
        /// </summary>
        static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            while (null != current)
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            return null;
        }
    }
}
