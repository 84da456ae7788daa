/*
 * Code-behind for a three-slot sound configuration panel that plays nothing itself: each user
 * action is raised as an event for a host to handle. Each slot is a toggle button whose Content
 * holds a sound name and whose TabIndex is the slot index sent with drop and delete events. Left
 * and right clicks record the active slot in LastItem, and the context menu handler reads it, so a
 * slot must be right-clicked before its menu command runs. The sound type list, volume control and
 * reverse check box each forward their changes through their own events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXInputSoundConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class DXInputSoundConfigView : DXBaseView
    {
        /// <summary>
        /// Written by both click handlers and read by MenuItem_Click; it stays null until a slot
        /// has been clicked or right-clicked.
        /// </summary>
        private ToggleButton LastItem;//最后一个被选中节点
        /// <summary>
        /// Raised with the FileDrop data, which is null when the drop carries no files, and the
        /// TabIndex of the target slot.
        /// </summary>
        public event DragCallBackEvent DragEvent;
        public event CallBackEvent PlayEvent;
        public event PlayCallBackEvent SectionPlayEvent;
        public event CallBackEvent StopEvent;
        public event ItemIndexCallBackEvent DeleteEvent;

        public event ItemIndexCallBackEvent soundTypeEvent;
        public event CallBackEvent volumeChangedEvent;
        public event BoolCallBackEvent reverseChangedEvent;
        public DXInputSoundConfigView()
        {
            InitializeComponent();
            // The input type is the low 7 bits of User_Type (bit 7 is Reverse) and the host
            // selects by the stored value, so item i is the value i.
            for (int i = 0; i < 128; i++)
            {
                soundTypeBox.Items.Add(i);
            }
        }
        /// <summary>
        /// 菜单选项
        /// </summary>
        /// <param name="sender">菜单选项</param>
        /// <param name="e">事件参数</param>
        void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menu = sender as MenuItem;
            // The menu item's TabIndex picks the action: 0 plays, 1 stops, and any other value
            // deletes; all three act on the slot in LastItem.
            if (menu.TabIndex == 0)//播放
            {
                PlayEvent?.Invoke(LastItem.Content,null);
            }
            else if (menu.TabIndex == 1)//停止 
            {
                StopEvent?.Invoke(LastItem.Content,null);
            }
            else//删除
            {
                // Delete identifies the slot by its TabIndex, whereas play and stop pass its
                // Content.
                DeleteEvent?.Invoke(LastItem.TabIndex);
            }
        }
        /// <summary>
        /// 右键选中文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // Releasing the right button does not toggle the button, so this only moves the
            // target: a different previous slot is unchecked, and the right-clicked slot becomes
            // the one the menu acts on.
            if (LastItem != null)
            {
                if (LastItem != item)//切换时将之前的设置为未选中的状态
                {
                    LastItem.IsChecked = false;
                }
            }
            LastItem = item;
        }
        /// <summary>
        /// 选中文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void item_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // The button has already toggled itself when Click fires, so a repeat click on the
            // same slot keeps its own new state and only a different earlier slot is unchecked.
            if (LastItem != null)
            {
                if (LastItem != item)//切换时将之前的设置为未选中的状态
                {
                    LastItem.IsChecked = false;
                }
                LastItem = null;
            }
            LastItem = item;
        }
        /// <summary>
        /// 播放选定节声
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoundPlaySection_Click(object sender, RoutedEventArgs e)
        {
            // Builds parallel name and count lists in slot order. For example, slot 0 "a" with 2,
            // slot 1 empty and slot 2 "c" with 3 give names [a, c] and counts [2, 3].
            IList<string> soundList = new List<string>();
            IList<int> soundCountList = new List<int>();
            var sound0 = item0.Content.ToString();
            var sound1 = item1.Content.ToString();
            var sound2 = item2.Content.ToString();
            // Unparsable text, such as an empty box, leaves 0, which skips the slot.
            int.TryParse(SoundCountView0.CountTextBox.Text, out int n0);
            int.TryParse(SoundCountView1.CountTextBox.Text, out int n1);
            int.TryParse(SoundCountView2.CountTextBox.Text, out int n2);
            // A slot is used only with a non-empty name and a positive count, so a negative count
            // is skipped just as zero is.
            if (sound0 != "" && n0 > 0)
            {
                soundList.Add(sound0);
                soundCountList.Add(n0);
            }
            if (sound1 != "" && n1 > 0)
            {
                soundList.Add(sound1);
                soundCountList.Add(n1);
            }
            if (sound2 != "" && n2 > 0)
            {
                soundList.Add(sound2);
                soundCountList.Add(n2);
            }
            // Both lists always grow together; nothing is raised when no slot qualifies.
            if (soundList.Count > 0 && soundCountList.Count > 0)
            {
                SectionPlayEvent?.Invoke(soundList.ToArray(), soundCountList.ToArray());
            }
        }
        /// <summary>
        /// 停止播放节声
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SoundStopSection_Click(object sender, RoutedEventArgs e)
        {
            // Passes null as the sound, unlike the menu Stop, which passes the selected slot's
            // Content.
            StopEvent?.Invoke(null,null);
        }
        /// <summary>
        /// 双击选中
        /// </summary>
        /// <param name="sender">按钮控件</param>
        /// <param name="e">鼠标事件</param>
        private void item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // Empty slots are ignored, and the Content object itself is passed on.
            if (item.Content.ToString().Length > 0 && item.Content.ToString() != "")
            {
                PlayEvent?.Invoke(item.Content,null);
            }
        }
        /// <summary>
        /// 拖拽完成
        /// </summary>
        /// <param name="sender">按钮控件</param>
        /// <param name="e">拖拽事件</param>
        private void item_Drop(object sender, DragEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop),item.TabIndex);
        }

        private void soundVolumeView_NumberChangedEvent(object data, string msg)
        {
            // Only the value is forwarded; the control's message is replaced by null.
            volumeChangedEvent?.Invoke(data, null);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // WPF reports -1 here when the selection is cleared, and the event also fires on
            // changes made in code.
            soundTypeEvent?.Invoke(soundTypeBox.SelectedIndex);
        }

        private void reverseCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            reverseChangedEvent?.Invoke(true);
        }

        private void reverseCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            reverseChangedEvent?.Invoke(false);
        }
    }
}
