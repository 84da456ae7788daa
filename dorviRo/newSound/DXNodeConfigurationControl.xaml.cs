/*
 * An editing panel for the Sound_Node in its DataContext. The combo box lists the shared
 * Sound.dataSet.SoundFiles and is refreshed after each successful add or delete. Picking an entry
 * copies that file's id and flag into the node. The loop check box turns the repeat count on and
 * off. The panel is enabled only for a node with a nonzero Node_ID.
 */
using ObvoTia;
using DorteLor;
using DorteLor._80XX;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXNodeConfigurationControl.xaml 的交互逻辑
    /// </summary>
    public partial class DXNodeConfigurationControl : System.Windows.Controls.UserControl
    {

        public DXNodeConfigurationControl()
        {
            InitializeComponent();
            SoundComboBox.ItemsSource = Sound.dataSet.SoundFiles;
            // Add and delete completion share one handler.
            Sound.dataSet.SoundFileAddCompleted += DataSet_SoundFileChanged;
            Sound.dataSet.SoundFileDeleteCompleted += DataSet_SoundFileChanged;
        }

        private void DataSet_SoundFileChanged(object sender, bool success, string message)
        {
            // Reassigns the list only on success, so a failed add or delete leaves the combo box
            // as it was.
            if (success)
            {
                SoundComboBox.ItemsSource = Sound.dataSet.SoundFiles;
            }
        }

        private void SoundComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the event when there is no selection.
            if(SoundComboBox.SelectedValue == null)return;
            Sound_Node note = (Sound_Node)this.DataContext;
            // Convert.ToUInt16 throws if the selected value is outside the UInt16 range.
            note.File_ID = Convert.ToUInt16(SoundComboBox.SelectedValue);
            // SelectedIndex lines up with SoundFiles because that collection is the ItemsSource.
            SoundFileTools sound = Sound.dataSet.SoundFiles[SoundComboBox.SelectedIndex];
            note.File_Flag = sound.File_Flag;
        }

        /// <summary>
        /// Looping makes a repeat count meaningless, so the count is disabled.
        /// </summary>
        private void loopCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            repeatNumber.IsEnabled = false;
        }
        private void loopCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            repeatNumber.IsEnabled = true;
            // Is_Loop cleared the count to 0 when it was set, without a change notice.
            repeatNumber.GetBindingExpression(dorviRo.View.DXNumberUpDown.ValueProperty)?.UpdateTarget();
        }
        private void InterruptCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {

        }
        private void InterruptCheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Sound_Node note = this.DataContext as Sound_Node;
            // The panel stays disabled when there is no Sound_Node or when its Node_ID is 0.
            if (note != null && note.Node_ID != 0)
            {
                this.IsEnabled = true;
            }
            else
            {
                this.IsEnabled = false;
            }
   }
    }
}
