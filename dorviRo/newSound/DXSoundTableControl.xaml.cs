/*
 * Shows the sound files held by the shared Sound.dataSet in a DataGrid, and lets the user add,
 * play, stop and delete them. Files come in through a multi-select .wav open dialog or a file
 * drop, and each path goes to AddSoundFile one at a time. Selected rows are played, stopped or
 * deleted through double-click and menu handlers. Deletions finish through the dataSet's
 * completion event, which is subscribed in the constructor alongside the add event.
 */
using DorteLor;
using DorteLor._80XX;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXSoundTableControl.xaml 的交互逻辑
    /// </summary>
    public partial class DXSoundTableControl : UserControl
    {
        public DXSoundTableControl()
        {
            InitializeComponent();

            // The subscriptions attach to the shared dataSet, so every instance of this control
            // receives the completion events.
            Sound.dataSet.SoundFileAddCompleted += DataSet_SoundFileAddCompleted;
            Sound.dataSet.SoundFileDeleteCompleted += DataSet_SoundFileDeleteCompleted;
        }

        private void DataSet_SoundFileDeleteCompleted(
            object sender, bool success, string message)
        {
            if (success)
            {
                // The message argument is ignored, and a failed delete leaves the grid binding
                // untouched.
                SoundListGrid.ItemsSource = Sound.dataSet.SoundFiles;
            }
        }

        private void DataSet_SoundFileAddCompleted(
            object sender, bool success, string message)
        {
            if (success)
            {
                SoundListGrid.ItemsSource = Sound.dataSet.SoundFiles;
            }
        }

        private void addSoundFileButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Multiselect = true,
                Filter = TryFindResource("声音项目文件") as string + "|*.wav"
            };

            if (openFileDialog.ShowDialog() == true)
            {
                for (int i = 0; i < openFileDialog.FileNames.Length; i++)
                {
                    string str = openFileDialog.FileNames[i];

                    // Rebinding happens after each file whose AddSoundFile result has non-zero
                    // Length, so several selected files can rebind several times.
                    if (Sound.dataSet.AddSoundFile(str).Length > 0)
                    {
                        SoundListGrid.ItemsSource = Sound.dataSet.SoundFiles;
                    }
                }
            }
        }

        private void SoundListGrid_Drop(object sender, DragEventArgs e)
        {
            string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);

            // GetData yields null when the drop carries no file list, such as a row dragged out of
            // this grid, which carries a SoundFileTools object.
            if (data == null) return;

            for (int i = 0; i < data.Length; i++)
            {
                string str = data[i];

                if(Sound.dataSet.AddSoundFile(str).Length > 0)
                {
                    SoundListGrid.ItemsSource = Sound.dataSet.SoundFiles;
                }
            }
        }

        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SoundFileTools sft = SoundListGrid.SelectedValue as SoundFileTools;

            if (sft == null) return;

            sft.Play();
        }

        private void DataGridCell_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Console.WriteLine(SoundListGrid.SelectedValue);
        }

        private void DataGridRow_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed) return;

            if (sender is DataGridRow dataGridRow)
            {
                SoundFileTools soundFileTools =
                    (SoundFileTools)dataGridRow.DataContext;

                // The row's bound SoundFileTools is the drag payload, and the drag starts only
                // while the left button is held during the move.
                DragDrop.DoDragDrop(this, soundFileTools, DragDropEffects.Move);
            }
        }

        private void PlayMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SoundFileTools sft = SoundListGrid.SelectedValue as SoundFileTools;

            if (sft == null) return;

            sft.Play();
        }

        private void StopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // This handler reads SelectedItem, while the play and delete handlers read
            // SelectedValue.
            SoundFileTools sft = SoundListGrid.SelectedItem as SoundFileTools;

            if (sft == null) return;

            sft.Stop();
        }

        private void DeleteMenuItem_Click(object sender, RoutedEventArgs e)
        {
            SoundFileTools sft = SoundListGrid.SelectedValue as SoundFileTools;

            if (sft == null) return;

            // The grid is not rebound here; that happens in DataSet_SoundFileDeleteCompleted once
            // the dataSet reports success.
            Sound.dataSet.DeleteSoundFile(sft);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebinds to the shared collection whatever the new DataContext holds.
            SoundListGrid.ItemsSource = Sound.dataSet.SoundFiles;
        }
    }
}
