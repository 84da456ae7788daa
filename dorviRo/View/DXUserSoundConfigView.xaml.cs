/*
 * An editor for a user sound configuration that relays user actions to its host through events and
 * does little work itself. The toggles item0, item1 and item2 hold file names as their content. A
 * left click or right-button release on one of them unchecks the previous choice and records the
 * new one in LastItem, which the context menu then plays, stops or deletes. Section play gathers
 * the slots that have both a name and a positive count into parallel arrays. Volume, function text
 * and the two combo boxes forward their values unchanged, and TabIndex tells the shared handlers
 * which control raised them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXUserSoundConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class DXUserSoundConfigView : DXBaseView
    {
        /// <summary>
        /// The toggle last clicked or right-clicked; keeping it lets the next choice uncheck it.
        /// </summary>
        private ToggleButton LastItem;

        public event DragCallBackEvent DragEvent;

        public event PlayCallBackEvent SectionPlayEvent;

        public event CallBackEvent PlayEvent;

        public event CallBackEvent StopEvent;

        public event ItemIndexCallBackEvent DeleteEvent;

        public event CallBackEvent volumeChangedEvent;

        public event CallBackEvent functionChangedEvent;

        public event ItemIndexCallBackEvent soundTypeEvent;

        public event ItemIndexCallBackEvent soundIconEvent;


        public DXUserSoundConfigView()
        {
            InitializeComponent();
            // User_Type and User_Label are stored as whole bytes and the host selects by the
            // stored value, so item i is the value i.
            for (int i = 0; i <= 255; i++)
            {
                soundTypeBox.Items.Add(i);
                soundIconBox.Items.Add(i);
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            // Menu items are told apart by TabIndex: 0 plays, 1 stops, any other value deletes.
            // Play and stop send the toggle's content, the file name, while delete sends the
            // toggle's TabIndex as the slot number.
            switch (item.TabIndex)
            {
                case 0:
                    PlayEvent?.Invoke(LastItem.Content, null);
                    break;
                case 1:
                    StopEvent?.Invoke(LastItem.Content, null);
                    break;
                default:
                    DeleteEvent?.Invoke(LastItem.TabIndex);
                    break;
            }
        }



        private void soundVolumeView_NumberChangedEvent(object data, string msg)
        {
            // The number passes through unchanged and the message is dropped.
            volumeChangedEvent?.Invoke(data, null);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            functionChangedEvent?.Invoke(textBox.Text,null);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // TabIndex 0 marks the sound type box, and any other box is treated as the icon box.
            // Because item i holds the value i, SelectedIndex equals the chosen value; picking 12
            // sends 12.
            if (comboBox.TabIndex == 0)
            {
                soundTypeEvent?.Invoke(comboBox.SelectedIndex);
            }
            else
            {
                soundIconEvent?.Invoke(comboBox.SelectedIndex);
            }
        }

        private void ButtonItem_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // Unchecks the old toggle only when a different one is right-clicked, then makes this
            // toggle the context menu's target.
            if (LastItem!=null && LastItem!=item)
            {
                LastItem.IsChecked = false;
            }
            LastItem = item;
        }


        private void item_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // The clicked toggle's own check state is flipped by the click itself; only the
            // previous one is cleared here.
            if (LastItem != null)
            {
                if (LastItem != item)
                {
                   LastItem.IsChecked = false;
                }
                LastItem = null;
            }
            LastItem = item;
        }

        private void SoundPlaySection_Click(object sender, RoutedEventArgs e)
        {
            // Entry k of each list describes the same slot, and the two lists grow together.
            IList<string> fileList = new List<string>();
            IList<int> timersCount = new List<int>();
            string fileName0 = item0.Content.ToString();
            string fileName1 = item1.Content.ToString();
            string fileName2 = item2.Content.ToString();
            // Unparsable text, such as an empty box, leaves 0, which skips the slot.
            int.TryParse(SoundCountView0.CountTextBox.Text, out int count0);
            int.TryParse(SoundCountView1.CountTextBox.Text, out int count1);
            int.TryParse(SoundCountView2.CountTextBox.Text, out int count2);
            // Example: names "a", "" and "c" with counts 2, 5 and 0 give ["a"] and [2]. Slot 1 has
            // no name and slot 2 has no count.
            if (fileName0!="" && count0>0)
            {
                fileList.Add(fileName0);
                timersCount.Add(count0);
            }
            if (fileName1 != ""&& count1 > 0)
            {
                fileList.Add(fileName1);
                timersCount.Add(count1);
            }
            if (fileName2 != ""&& count2 > 0)
            {
                fileList.Add(fileName2);
                timersCount.Add(count2);
            }
            // When no slot qualifies, no event is raised.
            if (fileList.Count>0 && timersCount.Count>0)
            {
                this.SectionPlayEvent?.Invoke(fileList.ToArray(), timersCount.ToArray());
            }
        }

        private void SoundStopSection_Click(object sender, RoutedEventArgs e)
        {
            // Section stop sends null where single-slot stop sends a file name.
            StopEvent?.Invoke(null, null);
        }

        private void item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // An empty toggle is ignored; otherwise its file name is played.
            if (item.Content.ToString().Length <= 0 || item.Content.ToString()=="")
            {
                return;
            }
            else
            {
                this.PlayEvent?.Invoke(item.Content,null);
            }
        }

        private void item_Drop(object sender, DragEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // The drop target's TabIndex is the slot number the host receives along with the
            // file-drop data.
            this.DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), item.TabIndex);
        }
    }
}
