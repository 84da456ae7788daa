/*
 * Edits and labels auxiliary outputs, five CVs per output: mode, effect, limit, AND and OR at CV
 * numbers n, n+98, n+118, n+228 and n+248. IsReadWrite picks the source. When false, values live
 * in Sound.dataSet.RandomCV, indexed by CV number minus one. When true, they are read from and
 * written to Device8100, and Datas caches them per output in between. Each button handler takes
 * the output number from the clicked button's Uid and uses it to find the label lbl_AUX_CV<n>.
 * Device calls run on a worker task and report back through a continuation, so label changes made
 * there go through the Dispatcher.
 */
using dorviRo.Windows;
using IxdaFen;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace dorviRo.CV_Views
{
    /// <summary>
    /// Interaction logic for DXCVAuxConfigControl.xaml
    /// </summary>
    public partial class DXCVAuxConfigControl : UserControl
    {
        /// <summary>
        /// Holds the dialog only between creation and Close in AUX_Button_Click.
        /// Button_AUX_Write_Click declares a local of the same name that shadows this field and
        /// holds settings, not a window.
        /// </summary>
        private DXAUXConfigWindow a_config;

        /// <summary>
        /// Values held in device mode, keyed by output CV number (33 to 52). UserControl_Loaded
        /// empties it again when IsReadWrite is true; an entry exists only after a read or an
        /// accepted dialog. In local mode it holds what the read buttons got from the device.
        /// </summary>
        private Dictionary<int, AUX_Config_Type> Datas = new Dictionary<int, AUX_Config_Type>();

        /// <summary>
        /// Defaults to false, which is local mode. AUX_Button_Click checks it on every click, but
        /// UserControl_Loaded checks it only when the control loads, so changing it later leaves
        /// the labels and Datas as they were.
        /// </summary>
        public static readonly DependencyProperty IsReadWriteProperty = DependencyProperty.Register(
            "IsReadWrite", 
            typeof(bool), 
            typeof(DXCVAuxConfigControl),
            new PropertyMetadata(false));

        public bool IsReadWrite { 
            get
            {
                return (bool)GetValue(IsReadWriteProperty);
            }
            set {
                SetValue(IsReadWriteProperty, value);
            }
        }

        public DXCVAuxConfigControl()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void AUX_Button_Click(object sender, RoutedEventArgs e)
        {
            AUX_Config_Type d_aux = new AUX_Config_Type();

            // Uid must hold a number as text. For example, Uid "33" gives index 33, whose five
            // values sit at RandomCV[32], [130], [150], [260] and [280].
            int index = Convert.ToInt32((sender as Button).Uid);

            if (!IsReadWrite)
            {
                d_aux.function_mode = Sound.dataSet.RandomCV[index-1].CV_Value;
                d_aux.function_effect = Sound.dataSet.RandomCV[98 + (index-1)].CV_Value;
                d_aux.function_limit = Sound.dataSet.RandomCV[118 + (index - 1)].CV_Value;
                d_aux.function_and = Sound.dataSet.RandomCV[228 + (index - 1)].CV_Value;
                d_aux.function_or = Sound.dataSet.RandomCV[248 + (index - 1)].CV_Value;
            }
            else
            {
                // Without a cached entry, the dialog opens on a freshly constructed
                // AUX_Config_Type rather than on values from the device.
                if (Datas.ContainsKey(index))
                {
                    d_aux = Datas[index];
                }
            }

            a_config = new DXAUXConfigWindow(index, d_aux);

            // ShowDialog blocks until the window closes. Any result other than true leaves both
            // stores and the label untouched.
            bool? flag = a_config.ShowDialog();

            if (flag == true)
            {
                d_aux = a_config.Config;
                if (IsReadWrite)
                {
                    // Device mode only caches the edit here; nothing is sent until the output's
                    // write button runs Button_AUX_Write_Click.
                    Datas[index] = d_aux;
                }else
                {
                    // These offsets must match the ones used for reading and in
                    // UserControl_Loaded, or the label and the stored values drift apart.
                    Sound.dataSet.RandomCV[index-1].CV_Value = d_aux.function_mode;
                    Sound.dataSet.RandomCV[98 + (index-1)].CV_Value = d_aux.function_effect;
                    Sound.dataSet.RandomCV[118 + (index - 1)].CV_Value = d_aux.function_limit;
                    Sound.dataSet.RandomCV[228 + (index - 1)].CV_Value = d_aux.function_and;
                    Sound.dataSet.RandomCV[248 + (index - 1)].CV_Value = d_aux.function_or;
                }

                // A missing label is skipped without error, so the XAML name must be lbl_AUX_CV
                // followed by the same number as the Uid.
                Label lb_cv = (Label)this.FindName("lbl_AUX_CV" + index.ToString());
                if (lb_cv != null)
                {
                    lb_cv.Content = GetAuxNameForConfigType(d_aux);
                }
            }

            a_config.Close();
        }

        /// <summary>
        /// Builds the label text. With the I/O flag clear the OutMode is shown as an output source;
        /// with it set, as an input mode plus its event register, as DXAUXConfigWindow shows it.
        /// Output values outside the listed cases, such as 69 to 79 or 96 to 116, get the prefix
        /// only.
        /// </summary>
        private string GetAuxNameForConfigType(AUX_Config_Type act)
        {
            string name;

            // The model is built from act and supplies the flag, OutMode, InputMode and
            // InputEventReg tested below.
            AUXConfigModel model = new AUXConfigModel(act);

            if (!model.IOIsChecked)
            {
                name = "输出模式：";
                // The ranges tested below don't overlap, so their order doesn't matter. Values 0
                // to 68 show the number itself; for example, OutMode 5 reads as Function 5.
                if(model.OutMode <= 68)
                {
                    name = name + "响应 Function " + model.OutMode;
                }else if(model.OutMode == 127)
                {
                    name += "响应 Function F(前向灯)";
                }else if(model.OutMode == 126)
                {
                    name += "响应 Function R(后向灯)";
                }else if (model.OutMode == 117)
                {
                    name += "电宝控制";
                }else if(model.OutMode == 119)
                {
                    name += "ACK信号";
                }else if(model.OutMode>=80 && model.OutMode <= 95)
                {
                    // Maps 80 to 95 onto registers 1 to 16: 80 % 16 = 0 gives 1, and 95 % 16 = 15
                    // gives 16.
                    name += "响应输出寄存器（" + (model.OutMode % 16 + 1) + "）";
                }
                
            }else
            {
                name = "输入模式：";
                // InputMode values outside 0 to 3 add no text here, but the event register is
                // still appended below.
                switch (model.InputMode)
                {
                    case 0:
                        name += "捕获占空比";
                        break;
                    case 1:
                        name += "计数器";
                        break;
                    case 2:
                        name += "捕获脉冲事件";
                        break;
                    case 3:
                        name += "电平";
                        break;
                    default:
                        break;
                }
                name += "(" + model.InputEventReg + ")";
            }

            return name;
        }

        private void Button_AUX_Read_Click(object sender, RoutedEventArgs e)
        {
            // The Uid is the mode CV number itself. For example, 33 gives keys 33, 131, 151, 261
            // and 281, the CVs local mode keeps at RandomCV[32], [130], [150], [260] and [280].
            ushort mode = Convert.ToUInt16((sender as Button).Uid);
            ushort effect = (ushort)(98 + mode);
            ushort limit = (ushort)(118 + mode);
            ushort dou = (ushort)(228 + mode);
            ushort or = (ushort)(248 + mode);

            // The array order sets the result layout: Datas[0] to Datas[4] follow these keys,
            // which is why AND comes from index 3 and OR from index 4.
            ushort[] keys = new ushort[]{mode, effect, limit, dou, or };
            this.ReadCVs(keys, (CVResult result) =>
            {
                // ReadCVs calls back on failure too, and sets Datas only after every read
                // succeeds, so this check must come first.
                if (result.IsSuccess)
                {
                    AUX_Config_Type d_aux = new AUX_Config_Type();
                    d_aux.function_mode = result.Datas[0];
                    d_aux.function_effect = result.Datas[1];
                    d_aux.function_limit = result.Datas[2];
                    d_aux.function_or = result.Datas[4];
                    d_aux.function_and = result.Datas[3];

                    // This runs on the continuation's thread, not the UI thread, so only the cache
                    // is updated here and the label change is sent through Dispatcher.Invoke.
                    Datas[mode] = d_aux;

                    Dispatcher.Invoke(new Action(() => {
                        Label lb_cv = (Label)this.FindName("lbl_AUX_CV" + mode.ToString());
                        if (lb_cv != null)
                        {
                            lb_cv.Content = GetAuxNameForConfigType(d_aux);
                        }
                    }));
                }
            });

        }

        private void Button_AUX_Write_Click(object sender, RoutedEventArgs e)
        {
            if (!Datas.ContainsKey(Convert.ToInt32((sender as Button).Uid)))//没有数据时直接返回
            {
                return;
            }

            ushort mode = Convert.ToUInt16((sender as Button).Uid);

            var a_config = Datas[Convert.ToInt32((sender as Button).Uid)];

            ushort effect = (ushort)(98 + mode);

            ushort limit = (ushort)(118 + mode);

            ushort d_end = (ushort)(228 + mode);

            ushort o_end = (ushort)(248 + mode);

            // The five keys share mode and differ by fixed offsets, so none of the Add calls can
            // hit a duplicate key.
            Dictionary<ushort, byte> datas = new Dictionary<ushort, byte>();
            datas.Add(mode, a_config.function_mode);
            datas.Add(effect, a_config.function_effect);
            datas.Add(limit, a_config.function_limit);
            datas.Add(d_end, a_config.function_and);
            datas.Add(o_end, a_config.function_or);
            // No callback is passed, so a finished or failed write changes neither Datas nor the
            // label.
            this.WriteCVs(datas);
        }

        private void ReadCVs(ushort[] keys, Action<CVResult> callbackMethod)
        {
            if (!CanOperateDeviceForType(CVOperateType.Read))
            {
                return;
            }

            // Reads one CV at a time and stops at the first failure, returning that result without
            // Datas or DataDict, so later keys are never read.
            Task<CVResult> galtalixTask = Task.Run(() => {
                CVResult result = new CVResult(false);
                byte[] datas = new byte[keys.Length];
                Dictionary<ushort, byte> dataDict = new Dictionary<ushort, byte>();
                for (int i = 0; i < keys.Length; i++)
                {
                    ushort key = keys[i];

                    result = Device.programmer.Device8100.ReadCV(key);

                    if (!result.IsSuccess)
                    {
                        return result;
                    }

                    datas[i] = result.Data;

                    // A repeated key makes Add throw. That faults the task, so the continuation
                    // takes the IsFaulted branch and skips the callback.
                    dataDict.Add(key, result.Data);
                }
                result.Datas = datas;
                result.DataDict = dataDict;
                return result;
            });

            // No scheduler is given, so the continuation runs off the UI thread, and callbacks
            // must marshal any UI work themselves.
            galtalixTask.ContinueWith(task => {
                if (task.IsFaulted)
                {
                    // The task wraps the thrown exception in an AggregateException; InnerException
                    // carries the original message.
                    OperateDeviceCompletedForType(CVOperateType.Read, false, galtalixTask.Exception.InnerException.Message);
                }
                else
                {
                    CVResult result = galtalixTask.Result;

                    if (callbackMethod != null)
                    {
                        callbackMethod(result);
                    }

                    OperateDeviceCompletedForType(CVOperateType.Read, result.IsSuccess, result.Description);
                }
            });
        }

        private void WriteCVs(Dictionary<ushort, byte> writeDict, Action<CVResult> callbackMethod = null)
        {
            if (!CanOperateDeviceForType(CVOperateType.Write))
            {
                return;
            }

            // Writes in the dictionary's enumeration order and stops at the first failed write.
            // Writes made before it have already reached the device and are not undone.
            Task<CVResult> galtalixTask = Task.Run(() => {
                CVResult result = new CVResult(false);
                foreach (var item in writeDict)
                {
                    result = Device.programmer.Device8100.WriteCV(item.Key, item.Value);
                    if (!result.IsSuccess)
                    {
                        return result;
                    }
                }
                return result;
            });

            galtalixTask.ContinueWith(task => {
                if (task.IsFaulted)
                {
                    OperateDeviceCompletedForType(CVOperateType.Write, false, galtalixTask.Exception.InnerException.Message);
                }
                else
                {
                    CVResult result = galtalixTask.Result;
                    if (callbackMethod != null)
                    {
                        callbackMethod(result);
                    }
                    OperateDeviceCompletedForType(CVOperateType.Write, result.IsSuccess, result.Description);
                }
            });
        }

        private bool CanOperateDeviceForType(CVOperateType type)
        {
            return true;
        }

        private void OperateDeviceCompletedForType(CVOperateType type, bool success, string message)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsReadWrite)
            {
                // Every Loaded event in device mode discards cached reads and dialog edits. After
                // a reload, a write button does nothing until that output is read or edited again.
                Datas = new Dictionary<int, AUX_Config_Type>();
            }else
            {
                // One instance is reused for every output. Each pass overwrites all five fields
                // before building the label, so no value carries over.
                AUX_Config_Type d_aux = new AUX_Config_Type();
                for (int i = 33; i < 53; i++)
                {
                    ushort mode = (ushort)i;

                    d_aux.function_mode = Sound.dataSet.RandomCV[mode-1].CV_Value;

                    // Here the offset is added before subtracting one. For example, mode 33 gives
                    // effect CV 131 at RandomCV[130], the same slot AUX_Button_Click uses for
                    // index 33.
                    ushort effect = (ushort)(98 + mode);

                    d_aux.function_effect = Sound.dataSet.RandomCV[effect - 1].CV_Value;

                    ushort limit = (ushort)(118 + mode);

                    d_aux.function_limit = Sound.dataSet.RandomCV[limit - 1].CV_Value;

                    ushort d_end = (ushort)(228 + mode);

                    d_aux.function_and = Sound.dataSet.RandomCV[d_end - 1].CV_Value;

                    ushort o_end = (ushort)(248 + mode);
                    d_aux.function_or = Sound.dataSet.RandomCV[o_end - 1].CV_Value;

                    Label lb_cv = (Label)this.FindName("lbl_AUX_CV" + mode.ToString());
                    if(lb_cv != null)
                    {
                        lb_cv.Content = GetAuxNameForConfigType(d_aux);
                    }
                }
            }
        }
    }
}
