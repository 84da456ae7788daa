/*
 * A view that turns user actions on three sound slots (item0 to item2, each with a repeat count in
 * SoundCountView0 to SoundCountView2) and two number controls into events for the host. LastItem
 * tracks the slot last clicked or right-clicked, and the context menu's play, stop and delete act
 * on it. Double-clicking a slot, dropping files on it and the section play and stop buttons each
 * raise their own event, and the volume and loop controls forward their new numbers.
 */
using dorviRo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXRandomSoundConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class DXRandomSoundConfigView : DXBaseView
    {
        public event DragCallBackEvent DragEvent;
        public event PlayCallBackEvent SectionPlayEvent;
        public event CallBackEvent loopChangedEvent;
        public event CallBackEvent volumeChangedEvent;
        public event CallBackEvent PlayEvent;
        public event CallBackEvent StopEvent;
        public event ItemIndexCallBackEvent DeleteEvent;
        /// <summary>
        /// The slot last clicked or right-clicked; its Content is passed as the sound name and its
        /// TabIndex as the slot index to DeleteEvent.
        /// </summary>
        private ToggleButton LastItem;
        public DXRandomSoundConfigView()
        {
            InitializeComponent();
        }

        private void soundVolumeView_NumberChangedEvent(object data, string msg)
        {
            // Forwards the new number as data and drops the message.
            volumeChangedEvent?.Invoke(data, null);
        }

        private void soundLoopView_NumberChangedEvent(object data, string msg)
        {
            loopChangedEvent?.Invoke(data, null);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            // Menu item TabIndex 0 plays, 1 stops and any other deletes, all acting on LastItem.
            if (menuItem.TabIndex == 0)
            {
                PlayEvent?.Invoke(LastItem.Content,null);
            }
            else if (menuItem.TabIndex == 1)
            {
                StopEvent?.Invoke(LastItem.Content,null);
            }
            else
            {
                DeleteEvent?.Invoke(LastItem.TabIndex);
            }

        }

        private void ButtonItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;

            // Unchecks the previous slot so a right-click moves the selection; the new slot's own
            // checked state is left as it is.
            if (LastItem != null&&LastItem != item)
            {
                LastItem.IsChecked = false;
            }
            LastItem = item;
        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            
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
            IList<string> sounds = new List<string>();
            IList<int> times = new List<int>();

            string soundEndStr0 = item0.Content.ToString();
            string soundEndStr1 = item1.Content.ToString();
            string soundEndStr2 = item2.Content.ToString();

            int soundTime0;
            int soundTime1;
            int soundTime2;
            // Counts are read from the box text rather than Value; text that does not parse leaves
            // 0, which drops that slot.
            int.TryParse(SoundCountView0.CountTextBox.Text, out soundTime0);
            int.TryParse(SoundCountView1.CountTextBox.Text, out soundTime1);
            int.TryParse(SoundCountView2.CountTextBox.Text, out soundTime2);

            // A slot is used only with a non-empty name and a count above zero, taken in slot
            // order so sounds[i] pairs with times[i]; names a, empty, c with counts 2, 3, 0 give
            // sounds [a] and times [2].
            if ((!soundEndStr0.Equals("") && soundTime0 > 0))
            {
                sounds.Add(soundEndStr0);
                times.Add(soundTime0);
            }

            if ((!soundEndStr1.Equals("") && soundTime1 > 0) )
            { 
                sounds.Add(soundEndStr1);
                times.Add(soundTime1);
            }
           
            if ((!soundEndStr2.Equals("") && soundTime2 > 0))
            {
                sounds.Add(soundEndStr2);
                times.Add(soundTime2);
            }

            // Both lists grow together, so this holds when at least one slot qualified; otherwise
            // nothing is raised.
            if (sounds.Count > 0 && times.Count > 0)
            {
                SectionPlayEvent?.Invoke(sounds.ToArray(), times.ToArray());

            }
        }

        private void SoundStopSection_Click(object sender, RoutedEventArgs e)
        {
            // Raised with null data, unlike the menu's stop, which passes the slot's name.
            StopEvent?.Invoke(null, null);
        }

        private void item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // An empty slot is not played.
            if (item.Content.ToString().Length <= 0 || item.Content.ToString() == "")
            {
                return;
            }
            PlayEvent?.Invoke(item.Content, null);
        }

        private void item_Drop(object sender, DragEventArgs e)
        {
            ToggleButton item = sender as ToggleButton;
            // Passes the drag's FileDrop data together with the slot index taken from the target
            // button's TabIndex.
            DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop),item.TabIndex);
        }
    }
}
