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
        /// Digits only, with no sign or spaces, so typed parameters are never negative.
        /// </summary>
        Regex regex = new Regex("^[0-9]+$");

        /// <summary>
        /// Built once in the constructor and swapped into parameterComboBox as the register type
        /// changes.
        /// </summary>
        List<object> BoolList = new List<object>();
        List<object> ParameterList = new List<object>();
        List<object> OperationList = new List<object>();
      

        public DXActionWindow()
        {
            InitializeComponent();
            List<object> RegisterList = new List<object>();

            // Registers offered as the target of an action. Display names come from
            // DXConvert.ToRegister.
            RegistType[] VaildRegister = {
                RegistType.ORANGE_ENABLE,RegistType.GREEN_ENABLE,RegistType.PURPLE_ENABLE,RegistType.BLUE_ENABLE,RegistType.LEFT_FRONT_DIRECTION,RegistType.RIGHT_FRONT_DIRECTION,RegistType.CONDUCTOR,RegistType.MOTIONIZE,RegistType.MOTOR_VOLUME,RegistType.MOTOR_ARERT,RegistType.MOTOR_CAPABILITY,RegistType.ENGINE_DELAY,
                RegistType.MOTOR_CAPABILITY_DELAY,RegistType.ACC_PRECEDE,RegistType.REG_SPEED_STEP,RegistType.REG_SPEED_ACC,RegistType.REG_SPEED_DEC,RegistType.LIMIT_ROW_STEP,RegistType.LIMIT_ROW_ACC,RegistType.LIMIT_ROW_DEC,RegistType.MOTOR_1_SPEED,RegistType.MOTOR_1_ACC,
                RegistType.MOTOR_1_DEC,RegistType.MOTOR_1_VOLUME,RegistType.MOTOR_1_COEFFICIENT,RegistType.MOTOR_2_SPEED,RegistType.MOTOR_2_ACC,
                RegistType.MOTOR_2_DEC,RegistType.MOTOR_2_VOLUME,RegistType.MOTOR_2_COEFFICIENT,RegistType.MOTOR_3_SPEED,RegistType.MOTOR_3_ACC,
                RegistType.MOTOR_3_DEC,RegistType.MOTOR_3_VOLUME,RegistType.MOTOR_3_COEFFICIENT,RegistType.MOTOR_4_SPEED,RegistType.MOTOR_4_ACC,RegistType.MOTOR_4_DEC,RegistType.MOTOR_4_VOLUME,RegistType.MOTOR_4_COEFFICIENT,
                RegistType.FN_FORCE_LOCK_BEGIN,RegistType.FN_FORCE_LOCK_END,RegistType.FN_FORCE_LOCK_TIME,
                RegistType.CODER_A_1,RegistType.CODER_A_2,RegistType.CODER_A_3,RegistType.CODER_A_4,
                RegistType.CODER_B_1,RegistType.CODER_B_2,RegistType.CODER_B_3,RegistType.CODER_B_4,
                RegistType.CODER_CH_0,RegistType.CODER_CH_1,RegistType.CODER_CH_2,RegistType.CODER_CH_3,RegistType.CODER_CH_4,
                RegistType.CODER_DT_0,RegistType.CODER_DT_1,RegistType.CODER_DT_2,RegistType.CODER_DT_3,RegistType.CODER_DT_4,
                RegistType.SIG1_MOD ,RegistType.SIG2_MOD,
            };

            for (int i = 0; i < VaildRegister.Count(); i++)
            {
                RegistType r = VaildRegister[i];
                RegisterList.Add(new
                {
                    Name = DXConvert.ToRegister(r),
                    Value = r
                });
            }
            registerComboBox.ItemsSource = RegisterList;
            // Starts with no selection, so Save stays disabled until a register and operation are
            // picked.
            registerComboBox.SelectedIndex = -1;

            BoolList.Add(new
            {
                Name = DXConvert.ToBool(ParameterBool.TRUE),
                Value = ParameterBool.TRUE
            });


            BoolList.Add(new
            {
                Name = DXConvert.ToBool(ParameterBool.FALSE),
                Value = ParameterBool.FALSE
            });


            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.SET),
                Value = ActionOperationType.SET
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.ADD),
                Value = ActionOperationType.ADD
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.SUB),
                Value = ActionOperationType.SUB
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.MUL),
                Value = ActionOperationType.MUL
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.DIV),
                Value = ActionOperationType.DIV
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.MOD),
                Value = ActionOperationType.MOD
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.SHL),
                Value = ActionOperationType.SHL
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.SHR),
                Value = ActionOperationType.SHR
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.AND),
                Value = ActionOperationType.AND
            });
            OperationList.Add(new
            {
                Name = DXConvert.ToActionOperation(ActionOperationType.OR),
                Value = ActionOperationType.OR
            });
            operationComboBox.ItemsSource = OperationList;
            operationComboBox.SelectedIndex = -1;

            // Registers offered as the parameter source. This is a different set from the target
            // list.
            RegistType[] rList = {
            RegistType.DIRECTION_GT_NG,RegistType.SLOW_DIRECTION,RegistType.DIRECTION_GT_GT,RegistType.DIRECTION_STOP,
              RegistType.DIRECTION_REVERSE,RegistType.DIRECTION_FORWARD,RegistType.ORANGE_ENABLE,RegistType.GREEN_ENABLE,RegistType.MOTOR_HIGH_VOLUME,RegistType.CONDUCTOR,
              RegistType.SIG1_SPD,RegistType.SIG2_SPD,
              RegistType.SIG3_LIGHT,RegistType.SIG4_LIGHT,RegistType.SPEED_PRECEDE,RegistType.SPEED_STEP,RegistType.SPEED_ACC,RegistType.SPEED_DEC,RegistType.VOLUME_FADE,
              RegistType.VOLUME_FADE_STEP3,RegistType.VOLUME_FADE_STEP7,RegistType.SPEED_LIMIT,RegistType.SPEED_LIMIT_DETECT,RegistType.SPEED_LIMIT_FATOR,RegistType.MOTOR_VOLUME_STEP7,RegistType.MOTOR_VOLUME_STEP3
            , RegistType.MIX_LIGHT1 , RegistType.MIX_LIGHT2 , RegistType.MIX_LIGHT3 , RegistType.MIX_LIGHT4 ,
            RegistType.LINK_LIGHT1,
            RegistType.LIGHT_POLE_LEFT_L4,RegistType.LIGHT_POLE_LEFT_R3,RegistType.LIGHT_POLE_RIGHT_L4,RegistType.LIGHT_POLE_RIGHT_R3,

            RegistType.LIGHT_POLE_NUMBER_L4,RegistType.LIGHT_POLE_NUMBER_R3,
            RegistType.LIGHT_POLE_PIX,RegistType.LIGHT_POLE_MIX,
            RegistType.LIGHT_POLE_LIGHT,

            RegistType.SIG1_SPD_UP,RegistType.SIG1_SPD_DOWN,

            RegistType.MOTIONIZE,RegistType.MOTOR_VOLUME,RegistType.MOTOR_ARERT,RegistType.MOTOR_CAPABILITY,
            RegistType.ENGINE_DELAY,RegistType.MOTOR_CAPABILITY_DELAY,RegistType.ACC_PRECEDE,RegistType.REG_SPEED_STEP,RegistType.REG_SPEED_ACC,RegistType.REG_SPEED_DEC,
            RegistType.LIMIT_ROW_STEP,RegistType.LIMIT_ROW_ACC,RegistType.LIMIT_ROW_DEC,
            RegistType.MOTOR_1_SPEED,RegistType.MOTOR_1_ACC,RegistType.MOTOR_1_DEC,RegistType.MOTOR_1_VOLUME,RegistType.MOTOR_1_COEFFICIENT,
            RegistType.MOTOR_2_SPEED,RegistType.MOTOR_2_ACC,

            RegistType.SIG2_SPD_UP,RegistType.SIG2_SPD_DOWN,
            RegistType.SIG3_SPD_UP,RegistType.SIG3_SPD_DOWN,
            RegistType.SIG4_SPD_UP,RegistType.SIG4_SPD_DOWN,

             RegistType.FN_LIGHT_SEPARATOR,
            };
            for (int i = 0; i < rList.Count(); i++)
            {
                RegistType r = rList[i];
                ParameterList.Add(new
                {
                    Name = DXConvert.ToRegister(r),
                    Value = r
                });
            }

        }

        private void registerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Requires a selected register, because unboxing a null SelectedValue to RegistType
            // throws.
            if (DXConvert.isBoolRegister((RegistType)registerComboBox.SelectedValue))
            {
                operationComboBox.IsEnabled = false;
                // Index 0 is the first entry added, SET. Bool registers get only that operation,
                // and it is locked.
                operationComboBox.SelectedIndex = 0;

                parameterComboBox.ItemsSource = BoolList;
                parameterComboBox.IsEditable = false;
                // Index 0 is TRUE. The list is not editable, so a value is always chosen and Save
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
                // Editable, so the user can either pick a source register or type a number.
                parameterComboBox.IsEditable = true;
                // The operation may still be unselected here, so the shared check decides.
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
            // && binds tighter than ||, so any picked list entry passes as is, while typed text
            // must match the digits-only regex, parse as int and be at most 65536. For example,
            // "70000" fails, and a digit string too long for int fails TryParse instead of
            // throwing.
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
            // Tag carries the action being replaced. If it is null, the dialog adds a new action.
            Sound_Action action = (Sound_Action)Tag;
            if (action != null)
            {
                // Setting the register first raises its SelectionChanged, which fills the
                // parameter list before the parameter value is set below. For a bool register it
                // also forces the operation to index 0, so the operation must be restored after
                // this line.
                registerComboBox.SelectedValue = (RegistType)(action.Register_Type);
                operationComboBox.SelectedValue = (ActionOperationType)(action.Operation_Type);
                if (DXConvert.isBoolRegister((RegistType)(action.Register_Type)))
                {
                    parameterComboBox.SelectedValue = (ParameterBool)((ushort)action.Parameter_Value);
                }
                else
                {
                    // A true Parameter_Type means the value names a source register. False means a
                    // plain number.
                    if (action.Parameter_Type)
                    {
                        parameterComboBox.SelectedValue = (RegistType)((byte)action.Parameter_Value);
                    }
                    else
                    {
                        // Setting Text raises TextChanged, which re-runs the Save check for the
                        // loaded number.
                        parameterComboBox.Text = action.Parameter_Value.ToString();
                    }
                }
            }
        }

       

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            Sound_Action  action= (Sound_Action)Tag;
            byte register = Convert.ToByte(registerComboBox.SelectedValue);
            // Falls back to 0 when nothing is selected.
            byte operation = operationComboBox.SelectedValue == null ? Convert.ToByte(0) : Convert.ToByte(operationComboBox.SelectedValue);
            int par;
            bool parType;
            object value = parameterComboBox.SelectedValue;
            if (value != null)
            {
                // Only a register pick counts as a register parameter. TRUE/FALSE and typed
                // numbers are saved as plain values, matching how Window_Loaded reads
                // Parameter_Type.
                parType = (value is ParameterBool) ? false : true;
                // Unboxes the enum to its underlying numeric value.
                par = Convert.ToInt32(value);
            }
            else
            {
                // Save is enabled only after the text passed the digits-only check, so this sees a
                // non-negative number no greater than 65536.
                par = Convert.ToInt32(parameterComboBox.Text);
                parType = false;
            }

            // The caller must set DataContext to the Sound_Connector that owns the actions.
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

            
            // The connector has already been updated here, and DialogResult is left unset.
            this.Close();
        }
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
