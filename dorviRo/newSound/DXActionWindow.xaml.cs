/*
 * Dialog for creating or editing one sound action, made of a target register, an operation and a
 * parameter that is a True/False value, a register or a typed number. The constructor fills the
 * choice lists, picking a register switches the parameter box between the True/False list and the
 * editable register list, and each change reruns the check that enables Save. Tag carries the
 * action being edited, or null for a new one, and is read both when the window loads and when Save
 * is pressed. DataContext must be a Sound_Connector before Save, because the result is written
 * through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DorteLor._80XX;

namespace dorviRo.newSound
{
    /// <summary>
    /// DXActionWindow.xaml 的互動邏輯
    /// </summary>
    public partial class DXActionWindow : Window
    {
        /// <summary>
        /// Digits only, with no sign, so typed parameters can only be non-negative.
        /// </summary>
        Regex regex = new Regex("^[0-9]+$");

        /// <summary>
        /// These lists hold anonymous items with Name for display and Value for the underlying enum
        /// value.
        /// </summary>
        List<object> BoolList = new List<object>();
        List<object> ParameterList = new List<object>();
        List<object> OperationList = new List<object>();
      

        public DXActionWindow()
        {
            InitializeComponent();
            List<object> RegisterList = new List<object>();

            // Registers offered as the target of an action: the library's writable (_RW) registers.
            // Display names come from DXConvert.ToRegister, or the member name where it has none.
            RegistType[] validRegisters = System.Enum.GetValues(typeof(RegistType)).Cast<RegistType>()
                .Where(r => r.ToString().EndsWith("_RW")).ToArray();

            // An item's Name falls back to the enum member name when DXConvert.ToRegister returns
            // an empty string.
            for (int i = 0; i < validRegisters.Count(); i++)
            {
                RegistType r = validRegisters[i];
                RegisterList.Add(new
                {
                    Name = DXConvert.ToRegister(r) == "" ? r.ToString() : DXConvert.ToRegister(r),
                    Value = r
                });
            }
            registerComboBox.ItemsSource = RegisterList;
            // Nothing is preselected, so Save stays disabled until the user picks a register.
            registerComboBox.SelectedIndex = -1;

            BoolList.Add(new
            {
                Name = DXConvert.ToBool(ParameterBool.True),
                Value = ParameterBool.True
            });


            BoolList.Add(new
            {
                Name = DXConvert.ToBool(ParameterBool.False),
                Value = ParameterBool.False
            });


            // The order of these entries matters: the bool-register branch selects index 0 and
            // relies on Equal being first.
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Equal),
                Value = ActionOperationType.Equal
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Add),
                Value = ActionOperationType.Add
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Cut),
                Value = ActionOperationType.Cut
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Mult),
                Value = ActionOperationType.Mult
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Div),
                Value = ActionOperationType.Div
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Mod),
                Value = ActionOperationType.Mod
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Xor),
                Value = ActionOperationType.Xor
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Nor),
                Value = ActionOperationType.Nor
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Bit),
                Value = ActionOperationType.Bit
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.Or),
                Value = ActionOperationType.Or
            });
            operationComboBox.ItemsSource = OperationList;
            operationComboBox.SelectedIndex = -1;

            // Registers offered as the parameter source: every register the decoder can read, so
            // this is a wider set than the target list.
            RegistType[] rList = System.Enum.GetValues(typeof(RegistType)).Cast<RegistType>()
                .Where(r => r != RegistType.Jump).ToArray();
            // ParameterList is not bound here; registerComboBox_SelectionChanged assigns it once a
            // non-bool register is picked.
            for (int i = 0; i < rList.Count(); i++)
            {
                RegistType r = rList[i];
                ParameterList.Add(new
                {
                    Name = DXConvert.ToRegister(r) == "" ? r.ToString() : DXConvert.ToRegister(r),
                    Value = r
                });
            }

        }

        private void registerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedValue is cast straight to RegistType, so this handler expects a register to
            // be selected whenever it runs.
            if (DXConvert.isBoolRegister((RegistType)registerComboBox.SelectedValue))
            {
                operationComboBox.IsEnabled = false;
                // Index 0 is the first entry added, Equal (=). Bool registers get only that operation,
                // and it is locked.
                operationComboBox.SelectedIndex = 0;

                parameterComboBox.ItemsSource = BoolList;
                parameterComboBox.IsEditable = false;
                // Index 0 is True. The list is not editable, so a value is always chosen and Save
                // can be enabled without checking.
                parameterComboBox.SelectedIndex = 0;
                parameterComboBox.IsEnabled = true;
                SaveButton.IsEnabled = true;
            }
            else
            {
                operationComboBox.IsEnabled = true;
                parameterComboBox.ItemsSource = ParameterList;
                parameterComboBox.IsEnabled = true;
                parameterComboBox.IsEditable = true;
                // Unlike the bool branch, the operation and parameter may still be empty here, so
                // Save is rechecked rather than enabled.
                updateSaveButton();
            }
        }

        private void operationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            updateSaveButton();
        }
        private void parameterComboBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            updateSaveButton();
        }
        private void updateSaveButton()
        {
            bool r = registerComboBox.SelectedValue != null;
            bool o = operationComboBox.SelectedValue != null;
            int number;
            // A parameter is valid if a list item is selected or the text is all digits and parses
            // to at most 65536. For example, "42" passes, while "70000" and "-5" fail.
            bool p = parameterComboBox.SelectedValue != null || regex.IsMatch(parameterComboBox.Text) && int.TryParse(parameterComboBox.Text, out number) && number <= 65536 && (number >= -65536);
            if (r && o && p)
            {
                SaveButton.IsEnabled = true;
            }
            else
            {
                SaveButton.IsEnabled = false;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Sound_Action action = (Sound_Action)Tag;
            if (action != null)
            {
                // The register is set first so its selection handler has already swapped the
                // parameter list before the parameter value is restored below.
                registerComboBox.SelectedValue = (RegistType)(action.Register_Type);
                operationComboBox.SelectedValue = (ActionOperationType)(action.Operation_Type);
                if (DXConvert.isBoolRegister((RegistType)(action.Register_Type)))
                {
                    // For bool registers the stored value is cast through ushort to ParameterBool
                    // to pick True or False.
                    parameterComboBox.SelectedValue = (ParameterBool)((ushort)action.Parameter_Value);
                }
                else
                {
                    // Parameter_Type true means the value is a register, stored as its byte-sized
                    // RegistType value.
                    if (action.Parameter_Type)
                    {
                        parameterComboBox.SelectedValue = (RegistType)((byte)action.Parameter_Value);
                    }
                    else
                    {
                        // Plain numbers go into the editable text, which raises TextChanged and
                        // reruns the Save check.
                        parameterComboBox.Text = action.Parameter_Value.ToString();
                    }
                }
            }
        }

       

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            Sound_Action  action= (Sound_Action)Tag;
            // The selected RegistType enum value is converted to its numeric byte for storage.
            byte register = Convert.ToByte(registerComboBox.SelectedValue);
            // A missing operation is saved as 0.
            byte operation = operationComboBox.SelectedValue == null ? Convert.ToByte(0) : Convert.ToByte(operationComboBox.SelectedValue);
            int par;
            bool parType;
            object value = parameterComboBox.SelectedValue;
            if (value != null)
            {
                // Only a register pick counts as a register parameter. True/False and typed
                // numbers are saved as plain values, matching how Window_Loaded reads
                // Parameter_Type.
                parType = (value is ParameterBool) ? false : true;
                // The enum value, whether a ParameterBool or a RegistType, is stored as its
                // integer.
                par = Convert.ToInt32(value);
            }
            else
            {
                // This text already passed updateSaveButton's digit and range check, which is what
                // lets Convert.ToInt32 parse it.
                par = Convert.ToInt32(parameterComboBox.Text);
                parType = false;
            }

            // Whether the action is replaced or added depends on whether Tag held an existing
            // action when the window opened.
            Sound_Connector connector = (Sound_Connector)DataContext;
            /*
             *  取代動作
             */
            if (action != null)
            {
                connector.Replace_Action(action, register, operation, parType, par);
            }
            /*
             *  插入動作
             */
            else
            {
                connector.Add_Action(register, operation, parType, par);
            }

            
            // The dialog closes only after the connector has been updated.
            this.Close();
        }
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes without writing anything, so the connector and any action in Tag stay
            // unchanged.
            Close();
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
