/*
 * A WPF page for editing the shared data in Sound.dataSet. It shows a slot list, a panel for the
 * current slot, a settings area and a sound file table. Choosing a slot in the list changes
 * Sound.dataSet.CurrentSlot and rebinds the panel and slot settings to it. Choosing an item in the
 * panel switches the settings area between slot, node and connector editors, only one visible at a
 * time. The dealer ID box accepts only text that parses as an integer from 0 to 255, and writes
 * each accepted value straight to Sound.dataSet.Dealer_ID.
 */
using DorteLor._80XX;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorviRo.newSound
{
    public partial class DXSoundPage : Page
    {
        public DXSoundPage()
        {
            InitializeComponent();      
            // The first slot starts as current, so First() throws if Slots is empty.
            Sound.dataSet.CurrentSlot = Sound.dataSet.Slots.First();
            this.SlotListControl.DataContext = Sound.dataSet.Slots;
            this.CustomPanelConrtrol.DataContext = Sound.dataSet.CurrentSlot;
            this.CustomPanelConrtrol.Slot_ID = Convert.ToInt32(Sound.dataSet.CurrentSlot.Slot_ID);
            this.SlotConfigControl.DataContext = Sound.dataSet.CurrentSlot;
            this.SoundTableControl.DataContext = Sound.dataSet.SoundFiles;
            DealerIDTextBox.IsEnabled = false;
            this.DealerIDTextBox.Text = Sound.dataSet.Dealer_ID;
        }

        private void SlotListControl_SlotChanged(object sender, EventArgs e)
        {
            // A negative or too-large index leaves the current slot and the visible editor
            // unchanged.
            if (SlotListControl.SelectIndex >= 0 && SlotListControl.SelectIndex < Sound.dataSet.Slots.Length)
            {
                Sound.dataSet.CurrentSlot = Sound.dataSet.Slots[SlotListControl.SelectIndex];
                this.CustomPanelConrtrol.DataContext = Sound.dataSet.CurrentSlot;
                this.CustomPanelConrtrol.Slot_ID = Convert.ToInt32(Sound.dataSet.CurrentSlot.Slot_ID);
                // Selecting another slot always returns to the slot editor, so no node or
                // connector editor stays bound to the previous slot.
                this.NodeConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.ConnecterConfigControl.Visibility =System.Windows.Visibility.Collapsed;
                this.SlotConfigControl.Visibility = System.Windows.Visibility.Visible;
                this.SlotConfigControl.DataContext = Sound.dataSet.CurrentSlot;
            }
        }

        private void CustomPanelConrtrol_ItemSelectChanged(object sender, EventArgs e)
        {
            // A null sender shows the slot editor again.
            if (sender == null)
            {
                this.NodeConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.ConnecterConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.SlotConfigControl.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            // A node is checked before a connector; a sender that is neither leaves the editors as
            // they are.
            DXNode node = sender as DXNode;
            if (node != null)
            {
                this.ConnecterConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.SlotConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.NodeConfigControl.Visibility = System.Windows.Visibility.Visible;
                this.NodeConfigControl.DataContext = node.DataContext;
                return;
            }

            DXConnecter connecter = sender as DXConnecter;
            if (connecter != null) {
                this.ConnecterConfigControl.Visibility = System.Windows.Visibility.Visible;
                this.NodeConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.SlotConfigControl.Visibility = System.Windows.Visibility.Collapsed;
                this.ConnecterConfigControl.DataContext = connecter.DataContext;
            }
        }

        private void DealerIDTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void DealerIDTextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data is checked; pastes in other formats are not cancelled here.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                // Only the pasted text itself is validated, not the text it would combine with.
                if (!this.CheckNumber(text))
                {
                    e.CancelCommand();
                    return;
                }
                Sound.dataSet.Dealer_ID = text;
            }
        }

        private void DealerIDTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Builds the text as it would read after input: the selection replaced by the typed
            // text, or the typed text added at the end. With "25" and typed "5", "255" passes;
            // typed "6" gives "256", which fails.
            string txt = DealerIDTextBox.SelectedText.Length > 0 ? DealerIDTextBox.Text.Replace(DealerIDTextBox.SelectedText, e.Text) : DealerIDTextBox.Text + e.Text;
            Console.WriteLine("校验的number=" + txt);
            bool flag = CheckNumber(txt);
            // Handled set to true drops the typed character.
            e.Handled = !flag;
            if (flag)
            {
                Sound.dataSet.Dealer_ID = txt;
            }
        }

        private bool CheckNumber(string numberStr)
        {
            // Any non-digit, such as a minus sign or space, fails here; an empty string passes
            // this check but then fails TryParse.
            Regex re = new Regex("[^0-9]+");
            if (re.IsMatch(numberStr))
            {
                return false;
            }
            int i;
            // Digit strings too large for int, such as "99999999999", fail TryParse instead of
            // throwing.
            if (!int.TryParse(numberStr, out i))
            {
                return false;
            }
            // Leading zeros pass, e.g. "007" parses to 7.
            if (i > 255 || i < 0) {
                return false;
            }
            return true;
        }

        private void SlotConfigControl_ImportAction(object sender, EventArgs e)
        {
            // Setting DataContext to null first makes the bindings refresh even when the same
            // object is assigned again after an import.
            this.CustomPanelConrtrol.DataContext = null;
            this.CustomPanelConrtrol.DataContext = Sound.dataSet.CurrentSlot;
            this.SoundTableControl.DataContext = Sound.dataSet.SoundFiles;
            this.NodeConfigControl.Visibility = System.Windows.Visibility.Collapsed;
            this.ConnecterConfigControl.Visibility = System.Windows.Visibility.Collapsed;
            this.SlotConfigControl.Visibility = System.Windows.Visibility.Visible;
            this.SlotConfigControl.DataContext = null;
            this.SlotConfigControl.DataContext = Sound.dataSet.CurrentSlot;
            this.SlotListControl.DataContext = null;
            this.SlotListControl.DataContext = Sound.dataSet.Slots;
        }
    }
}
