/*
 * Code-behind for a break-sound setup panel with three sound slots shown as toggle buttons, each
 * paired with a loop-count box, plus volume, minimum and end number views. The panel does no
 * playback or file handling itself: every user action is turned into one of its events for an
 * outside listener. LastItem is the state shared between the item handlers and the context menu. A
 * click or right-click on a slot records it there, and a later menu choice acts on that recorded
 * slot. The play-section button builds matching lists of slot names and loop counts from the three
 * slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace dorviRo.View
{
    /// <summary>
    /// DXBreakSoundConfigView.xaml에 대한 상호 작용 논리
    /// </summary>

    public partial class DXBreakSoundConfigView : DXBaseView
    {
        /// <summary>
        /// Most recently clicked or right-clicked slot button; the context menu reads it, so a slot
        /// must have been selected before a menu item is chosen.
        /// </summary>
        private System.Windows.Controls.Primitives.ToggleButton LastItem;
        public event DragCallBackEvent DragEvent;
        public event PlayCallBackEvent SectionPlayEvent;
        public event CallBackEvent PlayEvent;
        public event CallBackEvent StopEvent;
        public event ItemIndexCallBackEvent DeleteEvent;
        public event CallBackEvent volumeChangedEvent;
        public event CallBackEvent minimumChangedEvent;
        public event CallBackEvent endChangedEvent;
       
        public DXBreakSoundConfigView()
        {
            InitializeComponent();            
        }

        #region volume
        private void soundVolumeView_NumberChangedEvent(object data, string msg)
        {
            // The number view's message string is dropped; listeners get only the data object.
            volumeChangedEvent?.Invoke(data, null);
        }

        private void soundMinimumView_NumberChangedEvent(object data, string msg)
        {
            minimumChangedEvent?.Invoke(data, null);
        }
        private void soundEndView_NumberChangedEvent(object data, string msg)
        {
            endChangedEvent?.Invoke(data, null);
        }
        #endregion

        /// <summary>
        /// The menu item's TabIndex selects the action: 0 plays the remembered slot's content, 1
        /// stops it, and any other value deletes the slot at the remembered button's TabIndex.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;

            if (item.TabIndex == 0)
            {
                this.PlayEvent?.Invoke(LastItem.Content, null);
            }
            else if (item.TabIndex == 1)
            {
                this.StopEvent?.Invoke(LastItem.Content, null);
            }
            else
            {
                this.DeleteEvent?.Invoke(LastItem.TabIndex);
            }
        }

        #region item events
        private void ButtonItem_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton item = sender as System.Windows.Controls.Primitives.ToggleButton;

            // Unchecks the previously selected slot so that at most one slot stays checked;
            // right-clicking the same slot again leaves it as it is.
            if (LastItem != null)
            {
                if (LastItem != item)
                {
                    LastItem.IsChecked = false;
                }
            }
            LastItem = item;
        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton item = sender as System.Windows.Controls.Primitives.ToggleButton;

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

        /// <summary>
        /// Collects only slots that have a name and a positive loop count, keeping the two lists
        /// the same length and order. For example, item0 "a" with count 2, empty item1, and item2
        /// "c" with count 0 give sounds ["a"] and loops [2]. No event is raised when every slot is
        /// skipped.
        /// </summary>
        private void SoundPlaySection_Click(object sender, RoutedEventArgs e)
        {
            IList<string> soundList = new List<string>();

            IList<int> loopList = new List<int>();

            string a = item0.Content.ToString();

            string b = item1.Content.ToString();

            string c = item2.Content.ToString();

            // Unparsable text, such as an empty box, leaves 0, which skips the slot.
            int.TryParse(SoundCountView0.CountTextBox.Text, out int loopCountA);
            int.TryParse(SoundCountView1.CountTextBox.Text, out int loopCountB);
            int.TryParse(SoundCountView2.CountTextBox.Text, out int loopCountC);

            if (a != "" && loopCountA > 0)
            {
                soundList.Add(a);
                loopList.Add(loopCountA);
            }


            if (b != "" && loopCountB > 0)
            {
                soundList.Add(b);
                loopList.Add(loopCountB);
            }


            if (c != "" && loopCountC > 0)
            {
                soundList.Add(c);
                loopList.Add(loopCountC);
            }

            if (soundList.Count > 0 && loopList.Count > 0)
            {
                this.SectionPlayEvent?.Invoke(soundList.ToArray(), loopList.ToArray());
            }

        }

        private void SoundStopSection_Click(object sender, RoutedEventArgs e)
        {
            // A null content tells listeners to stop without naming a sound.
            this.StopEvent?.Invoke(null, null);
        }

        private void item_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton item = sender as System.Windows.Controls.Primitives.ToggleButton;

            // Double-clicking an empty slot does nothing.
            if ( item.Content.ToString().Length <= 0 || item.Content.ToString() == "")
            {
                return;
            }

            this.PlayEvent?.Invoke(item.Content, null);
        }

        private void item_Drop(object sender, DragEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton item = sender as System.Windows.Controls.Primitives.ToggleButton;
            // Passes the dropped data in the file-drop format together with the target slot's
            // TabIndex, so listeners know which slot the drop is for.
            this.DragEvent?.Invoke(e.Data.GetData(DataFormats.FileDrop), item.TabIndex);
        }
        #endregion
    }
}
