/*
 * Edits a sound project's list of CV address/value pairs in a grid, keeping grid row i matched to
 * the project's RandomCV[i]. Assigning SoundProject loads the stored pairs into DataList, the
 * grid's source. Text edits are checked per field and saved once both fields are valid. Add,
 * delete and clear actions update the project and the list together, then refresh the grid.
 */
using DorteLor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace dorviRo.View
{
    /// <summary>
    /// DXNormalCVView.xaml 的交互逻辑
    /// </summary>
    public partial class DXNormalCVView : DXBaseView
    {
        /// <summary>
        /// Write-only: each assignment stores the project and calls initUI.
        /// </summary>
        public SoundProject SoundProject
        {
            set 
            {
                _sound_project = value; 
                initUI();
            }
        }

        /// <summary>
        /// Rows are appended to whatever DataList already holds.
        /// </summary>
        private void initUI() 
        {
            gridList.ItemsSource = DataList;
            //将CV数组加载到UI
            RandomCV[] rCVs = _sound_project.RandomCV;
            if (rCVs != null) 
            {
                foreach (var item in rCVs) 
                { 
                    DataList.Add(
                        new DXCVModel() 
                        {
                            Address = item.CV_Address.ToString(), 
                            Value = item.CV_Value.ToString()
                        }
                    );
                }
            }
            
        }


        /// <summary>
        /// 声音方案
        /// </summary>
        private SoundProject _sound_project;

        public DXNormalCVView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A plain List raises no change events, so every change to it is followed by
        /// gridList.Items.Refresh().
        /// </summary>
        private List<DXCVModel> DataList = new List<DXCVModel>();
        /// <summary>
        /// Matches any run of non-digits, so IsMatch false means the text is digits only.
        /// </summary>
        private Regex regex = new Regex(@"[^0-9]+");

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // TabIndex picks the action: 0 deletes the selected row, any other value clears it.
            if ((sender as MenuItem).TabIndex == 0)
            {
                DXCVModel item = gridList.SelectedItem as DXCVModel;
                if (item != null)
                {
                    // The stored CV at the row's position goes with the row, so row i still mirrors
                    // RandomCV[i]; a row past the stored ones removes nothing.
                    _sound_project.RemoveCVbyPosition(DataList.IndexOf(item));
                    DataList.Remove(item);
                    gridList.Items.Refresh();
                }
            }
            else 
            {
                DXCVModel item = gridList.SelectedItem as DXCVModel;
                if (item != null)
                {
                    // A cleared row is no longer stored: its CV is removed and the row moves to the
                    // end, among the rows not yet saved, so row i still mirrors RandomCV[i].
                    _sound_project.RemoveCVbyPosition(DataList.IndexOf(item));
                    DataList.Remove(item);
                    DataList.Add(item);
                    item.Address = "";
                    item.Value = "";
                    gridList.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// A new blank row is added only when the list is empty or its last row has both fields
        /// filled. This allows at most one unfinished row at the end.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            if (DataList.Count > 0)
            {
                DXCVModel model = DataList.Last();
                if (model.Address.Length <= 0 || model.Value.Length <= 0)
                {
                    return;
                }
            }
            DataList.Add(new DXCVModel { Address = "", Value = "" });
            gridList.Items.Refresh();
        }

        /// <summary>
        /// With nothing selected, the last row is deleted. The stored CV goes too only if RandomCV
        /// is at least as long as the list, that is, if the last row is a stored one. Example:
        /// three stored CVs and four rows leaves the project unchanged.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (DataList.Count <= 0)
            {
                return;
            }
            DXCVModel item = null;
            if (gridList.SelectedItem == null)
            {
                item = DataList.Last();
                if (_sound_project.RandomCV != null && (_sound_project.RandomCV.Length >= DataList.Count))
                {
                    _sound_project.RemoveCVbyPosition(DataList.Count - 1);
                }
            }
            else 
            {
                item = gridList.SelectedItem as DXCVModel;
                // A selected index i is stored when RandomCV.Length ≥ i + 1. For example, index 2
                // with three stored CVs removes position 2.
                if (_sound_project.RandomCV != null && (_sound_project.RandomCV.Length >= gridList.SelectedIndex + 1))
                {
                    _sound_project.RemoveCVbyPosition( gridList.SelectedIndex);
                }
            }
            DataList.Remove(item);
            gridList.Items.Refresh();
        }

        /// <summary>
        /// Rows are compared by reference, so the given row never matches itself.
        /// </summary>
        private bool ContainAddress(DXCVModel model)
        {
            foreach (DXCVModel item in DataList)
            {
                if (item != model)
                {
                    if (item.Address == model.Address)
                    {
                        return true;
                    }
                }
               
            }
            return false;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits apply to the row that owns the text box, whether or not it is selected.
            DXCVModel currentModel =  (sender as TextBox).DataContext as DXCVModel;
            if (currentModel == null) 
            {
                return;
            }
            // TabIndex 0 marks the address box. Any other value means the value box.
            if ((sender as TextBox).TabIndex == 0)
            {
                //设置地址

                if (currentModel.Address.Length > 0 && (regex.IsMatch(currentModel.Address) == false))
                {
                    // Addresses above 1024, or too long for an int, are cleared. Values above 255 are
                    // cleared below in the same way, which keeps byte.Parse in range.
                    if (!int.TryParse(currentModel.Address, out int address) || address > 1024)
                    {
                        currentModel.Address = "";
                    }
                }
                else
                {
                    // Empty text or text with a non-digit clears the field.
                    currentModel.Address = "";
                    
                }
            }
            else
            {
                //设置值
                if (currentModel.Value.Length > 0 && (regex.IsMatch(currentModel.Value) == false))
                {
                    if (!int.TryParse(currentModel.Value, out int value) || value > 255)
                    {
                        currentModel.Value = "";
                    }
                }
                else
                {
                    currentModel.Value = "";
                }
                
            }
            //保存数据
            if (currentModel.Address.Length > 0 && currentModel.Value.Length > 0)
            {
                
                // Saves on every change that leaves both fields valid. A row past the stored entries
                // counts as new and is stored by address; otherwise the entry at the edited row's
                // index is replaced.
                if (_sound_project.RandomCV == null)
                {
                    // With nothing stored yet, the pair is stored by address.
                    _sound_project.SetCVbyAddress(int.Parse(currentModel.Address), byte.Parse(currentModel.Value));
                }
                else 
                {
                    // Example: with two stored CVs, editing row 2 to "29" and "5" calls
                    // SetCVbyAddress(29, 5). Editing row 1 replaces position 1 instead.
                    if (DataList.IndexOf(currentModel) >= _sound_project.RandomCV.Length)
                    {
                        _sound_project.SetCVbyAddress(int.Parse(currentModel.Address), byte.Parse(currentModel.Value));
                    }
                    else
                    {
                        _sound_project.ReplaceCVbyPosition(DataList.IndexOf(currentModel), int.Parse(currentModel.Address), byte.Parse(currentModel.Value));
                    }
                }    
                // Address and value are printed run together, with no separator.
                Console.WriteLine(currentModel.Address + currentModel.Value);
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed input that holds a non-digit. Pasted text does not go through this
            // handler and is cleared in TextBox_TextChanged instead.
            e.Handled = (regex.IsMatch(e.Text));
        }
    }

    /// <summary>
    /// One grid row. Both fields are kept as strings, so empty text can mean "not set".
    /// </summary>
    public class DXCVModel : NotificationBase
    {
        private string _address;
        public string Address
        {
            get { return _address; }
            // Each set passes the property name to DoNotification, so bound text boxes can show
            // changes made in code, such as the clears in TextBox_TextChanged.
            set 
            {
                _address = value;
                DoNotification("Address");
            }
        }
        private string _value;
        public string Value
        {
            get { return _value; }
            set 
            {
                _value = value;
                DoNotification("Value");
            }
        }
    }
}
