/*
 * Reads and writes decoder CVs, either on a connected programmer or in the local CV table
 * Sound.dataSet.RandomCV. While IsReadWrite is false, the motor, decoder, sound and address models
 * are filled from that table, and each edit is written back into it. While it is true, the Read
 * and Write commands run the device calls on a background task. They show a progress popup before
 * the task and a timed result popup after it. Every model finds its table slot by Key - 1, so keys
 * are 1-based. Import and export copy the whole table to and from an XML file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Win32;

using DorteLor._53XX;
using DorteLor.Data.Services;
using DorteLor.Data.Dtos;
using dorviRo.Model;
using dorviRo.Utilities;
using dorviRo.Common;

namespace dorviRo.ViewModels
{
    public class DXReadWriteCVViewModel : BaseViewModel
    {
        #region Private
        private DXPopupModel _popupModel = new DXPopupModel();
        private DXMotorModel _motorModel = new DXMotorModel();
        /// <summary>
        /// The custom model starts at Key 1 and Address 1, so its first access goes to table slot
        /// 0; a Key of 0 would index slot -1 and throw.
        /// </summary>
        private DXCVModel _customCVModel = new DXCVModel() { Key = 1, Address = 1 };
        private DXDecoderModel _decoderModel = new DXDecoderModel();
        private DXCVSoundModel _soundModel = new DXCVSoundModel();
        private DXCVAddressModel _addressModel = new DXCVAddressModel();

        private bool _isReadWrite;
        #endregion

        #region Property
        /// <summary>
        /// False is local mode, where models mirror RandomCV; true is device mode, where the
        /// commands talk to the programmer.
        /// </summary>
        public bool IsReadWrite
        {
            get => _isReadWrite;
            set
            {
                // OnIsReadWriteChanged runs after the notification on every set. Switching to
                // false reloads all four model groups from the table; switching to true makes each
                // Init method return at once, so the models keep their last values.
                RaisePropertyChanged(ref _isReadWrite, value);
                OnIsReadWriteChanged();
            }
        }
        public DXPopupModel Popup { get => _popupModel; }
        public DXMotorModel Motor { get => _motorModel; }
        public DXCVModel CustomCVModel { get => _customCVModel; }
        public DXDecoderModel Decoder { get => _decoderModel; }
        public DXCVSoundModel SoundModel { get => _soundModel; }
        public DXCVAddressModel Address { get => _addressModel; }
        #endregion

        public DXReadWriteCVViewModel()
        {
        }

        #region Private Method
        /// <summary>
        /// Writes each sent packet's text to the console; the shown methods do nothing else with
        /// it.
        /// </summary>
        private void Programmer_EventSendedPacket(object sender, LanrotixProgrammer.GaltalixNetProgramPacketEventArgs e)
        {
            System.Console.WriteLine("Send=" + e.Packet.ToString());
        }

        private void Programmer_EventRecievePacket(object sender, LanrotixProgrammer.GaltalixNetProgramPacketEventArgs e)
        {
            System.Console.WriteLine("Recieve=" + e.Packet.ToString());
        }

        /// <summary>
        /// Runs the four loaders in a fixed order; each one checks IsReadWrite itself, so calling
        /// this in device mode changes nothing.
        /// </summary>
        private void OnIsReadWriteChanged()
        {
            InitSoundData();
            InitDecoderData();
            InitMotorData();
            InitAddressData();
        }

        /// <summary>
        /// Copies table values into the address models. ShortItem and HighItem take only their
        /// Start/Length bit range, LongItem and each function take a single bit, and LowItem and
        /// ConsistItem take the whole byte.
        /// </summary>
        private void InitAddressData()
        {
            if (IsReadWrite) { return; }

            Address.ShortItem.Data = Sound.dataSet.RandomCV[Address.ShortItem.Key - 1].CV_Value.GetBits(Address.ShortItem.Start, Address.ShortItem.Length);
            Address.LongItem.BoolValue = Sound.dataSet.RandomCV[Address.LongItem.Key - 1].CV_Value.GetBit(Address.LongItem.Position);
            Address.HighItem.Data = Sound.dataSet.RandomCV[Address.HighItem.Key - 1].CV_Value.GetBits(Address.HighItem.Start, Address.HighItem.Length);
            Address.LowItem.Data = Sound.dataSet.RandomCV[Address.LowItem.Key - 1].CV_Value;
            Address.ConsistItem.Data = Sound.dataSet.RandomCV[Address.ConsistItem.Key - 1].CV_Value;

            foreach (var function in Address.Functions)
            {
                var cvValue = Sound.dataSet.RandomCV[function.Key - 1].CV_Value;
                function.BoolValue = cvValue.GetBit(function.Position);
            }
        }

        /// <summary>
        /// Copies each detail's whole byte from the table, then reads single flag bits for the
        /// switch and mode items, except KeepTime, which takes the whole byte.
        /// </summary>
        private void InitDecoderData()
        {
            if (IsReadWrite) { return; }

            foreach (var detail in Decoder.Details)
            {
                detail.Data = Sound.dataSet.RandomCV[detail.Key - 1].CV_Value;
            }

            Decoder.LightSwitch.BoolValue = Sound.dataSet.RandomCV[Decoder.LightSwitch.Key - 1].CV_Value.GetBit(Decoder.LightSwitch.Position);
            Decoder.DCMode.BoolValue = Sound.dataSet.RandomCV[Decoder.DCMode.Key - 1].CV_Value.GetBit(Decoder.DCMode.Position);
            Decoder.KeepTime.Data = Sound.dataSet.RandomCV[Decoder.KeepTime.Key - 1].CV_Value;
            Decoder.TwoWay.BoolValue = Sound.dataSet.RandomCV[Decoder.TwoWay.Key - 1].CV_Value.GetBit(Decoder.TwoWay.Position);
            Decoder.Active.BoolValue = Sound.dataSet.RandomCV[Decoder.Active.Key - 1].CV_Value.GetBit(Decoder.Active.Position);
            Decoder.Async.BoolValue = Sound.dataSet.RandomCV[Decoder.Async.Key - 1].CV_Value.GetBit(Decoder.Async.Position);
            Decoder.Sync.BoolValue = Sound.dataSet.RandomCV[Decoder.Sync.Key - 1].CV_Value.GetBit(Decoder.Sync.Position);
        }

        /// <summary>
        /// Fills the curve and table samples with whole bytes, then the scalar settings. Direction,
        /// SpeedType and SamplingMode read one bit, and SamplingInterval reads only its
        /// Start/Length range.
        /// </summary>
        private void InitMotorData()
        {
            if (IsReadWrite) { return; }

            foreach (var sample in Motor.CurveValues)
            {
                sample.Data = Sound.dataSet.RandomCV[sample.Key - 1].CV_Value;
            }
            foreach (var sample in Motor.TableValues)
            {
                sample.Data = Sound.dataSet.RandomCV[sample.Key - 1].CV_Value;
            }

            Motor.Direction.BoolValue = Sound.dataSet.RandomCV[Motor.Direction.Key - 1].CV_Value.GetBit(Motor.Direction.Position);
            Motor.SpeedType.BoolValue = Sound.dataSet.RandomCV[Motor.SpeedType.Key - 1].CV_Value.GetBit(Motor.SpeedType.Position);
            Motor.Frequency.Data = Sound.dataSet.RandomCV[Motor.Frequency.Key - 1].CV_Value;
            Motor.Protect.Data = Sound.dataSet.RandomCV[Motor.Protect.Key - 1].CV_Value;
            Motor.Output.Data = Sound.dataSet.RandomCV[Motor.Output.Key - 1].CV_Value;
            Motor.SamplingMode.BoolValue = Sound.dataSet.RandomCV[Motor.SamplingMode.Key - 1].CV_Value.GetBit(Motor.SamplingMode.Position);
            Motor.SamplingInterval.Data = Sound.dataSet.RandomCV[Motor.SamplingInterval.Key - 1].CV_Value.GetBits(Motor.SamplingInterval.Start, Motor.SamplingInterval.Length);
            Motor.SamplingOutputTime.Data = Sound.dataSet.RandomCV[Motor.SamplingOutputTime.Key - 1].CV_Value;
            Motor.OutputRadio.Data = Sound.dataSet.RandomCV[Motor.OutputRadio.Key - 1].CV_Value;
            Motor.ParameterP.Data = Sound.dataSet.RandomCV[Motor.ParameterP.Key - 1].CV_Value;
            Motor.ParameterI.Data = Sound.dataSet.RandomCV[Motor.ParameterI.Key - 1].CV_Value;
            Motor.ParameterD.Data = Sound.dataSet.RandomCV[Motor.ParameterD.Key - 1].CV_Value;
            Motor.UpperLimit.Data = Sound.dataSet.RandomCV[Motor.UpperLimit.Key - 1].CV_Value;
            Motor.LowerLimit.Data = Sound.dataSet.RandomCV[Motor.LowerLimit.Key - 1].CV_Value;
            Motor.InertiaCompensation.Data = Sound.dataSet.RandomCV[Motor.InertiaCompensation.Key - 1].CV_Value;
        }

        /// <summary>
        /// Loads the decoder volume, then every volume and function item, each as a whole byte from
        /// its table slot.
        /// </summary>
        private void InitSoundData()
        {
            if (IsReadWrite) { return; }

            SoundModel.DecoderVolume.Data = Sound.dataSet.RandomCV[SoundModel.DecoderVolume.Key - 1].CV_Value;
            foreach (var item in SoundModel.Volumes)
            {
                item.Data = Sound.dataSet.RandomCV[item.Key - 1].CV_Value;
            }
            foreach (var item in SoundModel.Functions)
            {
                item.Data = Sound.dataSet.RandomCV[item.Key - 1].CV_Value;
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Each access builds a new RelayCommand over ReadCVAction; the command keeps no state
        /// between uses.
        /// </summary>
        public ICommand ReadCVCommand
        {
            get
            {
                return new RelayCommand(ReadCVAction);
            }
        }

        /// <summary>
        /// Tests for an array before a single model. Results are only logged here, because the
        /// popup already reports the outcome. Any other parameter, including null, does nothing.
        /// </summary>
        private void WriteCVAction(object parameter)
        {
            var models = parameter as DXCVModel[];
            if (models != null)
            {

                WriteCVModels(models, result => {
                    System.Console.WriteLine(result.IsSuccess);
                });
                return;
            }
            var singleModel = parameter as DXCVModel;
            if (singleModel != null)
            {
                WriteCVModel(singleModel, result => {
                    System.Console.WriteLine(result.IsSuccess);
                });
                return;
            }
        }

        public ICommand WriteCVCommand
        {
            get
            {
                return new RelayCommand(WriteCVAction);
            }
        }

        /// <summary>
        /// Data is cleared before reading. The Bits path of ReadCVModel sets bits one by one into
        /// model.Data, so the clear leaves every bit outside Start..Start+Length-1 at 0 and not at
        /// a stale value.
        /// </summary>
        private void ReadCVAction(object parameter)
        {
            var models = parameter as DXCVModel[];
            if (models != null)
            {
                foreach (var model in models)
                {
                    model.Data = 0;
                }
                ReadCVModels(models, result => {
                    System.Console.WriteLine(result.IsSuccess);
                });
                return;
            }
            var singleModel = parameter as DXCVModel;
            if (singleModel != null)
            {
                singleModel.Data = 0;
                ReadCVModel(singleModel, result => {
                    System.Console.WriteLine(result.IsSuccess);
                });
                return;
            }
        }

        public ICommand ValueChangedCommand
        {
            get
            {
                return new RelayCommand(ValueChangedAction);
            }
        }

        /// <summary>
        /// In device mode an edit stays in the model until Write is run; only local mode pushes it
        /// into the table.
        /// </summary>
        private void ValueChangedAction(object parameter)
        {
            System.Console.WriteLine(parameter);
            if (IsReadWrite) { return; }

            var singleModel = parameter as DXCVModel;
            if (singleModel != null)
            {
                SetRandomCVForModels(new DXCVModel[] { singleModel });
                return;
            }
            var models = parameter as DXCVModel[];
            if (models != null)
            {
                SetRandomCVForModels(models);
                return;
            }
        }

        /// <summary>
        /// Byte mode replaces the whole table byte. Bit and Bits modes read the current byte,
        /// change only their bit or bit range, and store the result, so other settings that share
        /// the same CV keep their bits.
        /// </summary>
        private void SetRandomCVForModels(DXCVModel[] models)
        {
            foreach (var model in models)
            {
                if (model.Mode == CVOperateMode.Byte)
                {
                    Sound.dataSet.RandomCV[model.Key - 1].CV_Value = model.Data;
                }
                else
                {
                    byte value = Sound.dataSet.RandomCV[model.Key - 1].CV_Value;
                    var result = model.Mode == CVOperateMode.Bit ? value.SetBit(model.Position, model.BoolValue) : value.SetBits(model.Start, model.Length, model.Data);
                    Sound.dataSet.RandomCV[model.Key - 1].CV_Value = result;
                }
            }
        }

        public ICommand ImportRandomCommand => new RelayCommand(ImportRandomActionAsync);

        /// <summary>
        /// An empty path means the dialog was cancelled, and nothing changes.
        /// </summary>
        private async Task ImportRandomActionAsync(object parameter)
        {
            try
            {
                var service = new FileService();
                string filePath = service.ShowOpenFileDialog("XML文件|*.xml");

                if (string.IsNullOrEmpty(filePath))
                    return;

                CvValuesXml result = await service.ReadXmlToModelAsync<CvValuesXml>(filePath);

                // Each item's Address is a 1-based table index. An address of 0 or past the table
                // end throws, and so does a Value that Convert.ToByte cannot fit in a byte. Items
                // applied before that stay in the table; the catch only shows the message.
                foreach (var item in result.Items)
                {
                    Sound.dataSet.RandomCV[item.Address - 1].CV_Value = Convert.ToByte(item.Value);
                }
                // In local mode the models show the imported values at once.
                OnIsReadWriteChanged();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"错误：{ex.Message}");
            }
        }

        public ICommand ExportRandomCommand => new RelayCommand(ExportRandomActionAsync);

        private async Task ExportRandomActionAsync(object parameter)
        {
            try
            {
                var service = new FileService();
                // Exports every table entry in table order, pairing its stored CV_Address with its
                // current byte.
                var randomCV = Sound.dataSet.RandomCV;

                var xmlModel = new CvValuesXml
                {
                    Items = new List<CvValueItemXml>(randomCV.Length)
                };

                foreach (var item in randomCV)
                {
                    ushort cvAddress = item.CV_Address;
                    byte cvValue = item.CV_Value;

                    var xmlItem = new CvValueItemXml
                    {
                        Address = cvAddress,
                        Value = cvValue
                    };
                    xmlModel.Items.Add(xmlItem);
                }

                await service.ExportToXmlAsync(xmlModel);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"导出失败：{ex.Message}");
            }
        }
        #endregion

        #region Handler
        /// <summary>
        /// Turns the popup into its progress state. For a type other than Read or Write, the
        /// description keeps its previous text.
        /// </summary>
        private void ShowProgressPopupForType(IxdaFen.CVOperateType type)
        {
            Popup.IsShow = true;
            Popup.IsProgress = true;
            if (type == IxdaFen.CVOperateType.Read)
            {
                Popup.Description = FindTextResources("读取中");
            }
            else if (type == IxdaFen.CVOperateType.Write)
            {
                Popup.Description = FindTextResources("写入中");
            }
        }

        /// <summary>
        /// Runs fire-and-forget: it shows the result, waits two seconds on a pool thread, then
        /// hides the popup. A newer popup shown during those two seconds is hidden by this earlier
        /// call too.
        /// </summary>
        private async void ShowResultPopupForMessage(bool isSuccess, string message)
        {
            Popup.IsShow = true;
            Popup.IsProgress = false;
            Popup.IsSuccess = isSuccess;
            Popup.Description = message;
            await Task.Run(() => { System.Threading.Thread.Sleep(1000 * 2); });
            Popup.IsShow = false;
        }

        /// <summary>
        /// Checks the connection before any device call. If it fails, a failure popup is shown and
        /// the caller returns without starting a task. If it passes, the progress popup is shown
        /// before the work starts.
        /// </summary>
        private bool CanOperateDeviceForType(IxdaFen.CVOperateType type)
        {
            if (!Device.programmer.IsConnected)
            {
                ShowResultPopupForMessage(false, FindTextResources("设备未连接"));
                return false;
            }
            ShowProgressPopupForType(type);
            return true;
        }

        /// <summary>
        /// A non-empty message, such as an exception text or a result description, is used as the
        /// resource key. Otherwise the key is built from the read or write word plus the success or
        /// failure word. For example, a failed read with no description looks up the read-failure
        /// key.
        /// </summary>
        private void OperateDeviceCompletedForType(IxdaFen.CVOperateType type, bool success, string message)
        {
            string description = FindTextResources((message?.Length > 0) ? message : ((type == IxdaFen.CVOperateType.Read ? "读取" : "写入") + (success ? "成功" : "失败")));
            ShowResultPopupForMessage(success, description);
        }

        /// <summary>
        /// Reads models in array order and stops at the first failed call, returning that result.
        /// Models read before it keep their new values. An empty array ends with a success result.
        /// </summary>
        private void ReadCVModels(DXCVModel[] models, Action<IxdaFen.CVResult> callbackMethod)
        {
            if (!CanOperateDeviceForType(IxdaFen.CVOperateType.Read))
            {
                return;
            }

            // The device calls are blocking, so they run on a pool thread; model properties are
            // set from that thread.
            var readTask = Task.Run(() =>
            {
                foreach (var model in models)
                {
                    if (model.Mode == CVOperateMode.Byte)
                    {
                        var result = Device.programmer.Device8100.ReadCV(model.Key);
                        if (result.IsSuccess)
                        {
                            model.Data = result.Data;
                        }
                        else
                        {
                            return result;
                        }
                    }
                    else if (model.Mode == CVOperateMode.Bit)
                    {
                        var result = Device.programmer.Device8100.CVBitRead(model.Key, model.Position);
                        if (result.IsSuccess)
                        {
                            model.BoolValue = Convert.ToBoolean(result.Data);
                        }
                        else
                        {
                            return result;
                        }
                    }
                    else
                    {
                        // Builds the range in a local byte starting from 0, one CVBitRead per bit.
                        // For example, Start 2 and Length 3 reads bits 2, 3 and 4 and sets only
                        // those bits. model.Data is assigned only after the whole range has read
                        // successfully.
                        byte value = 0;
                        for (int i = model.Start; i < model.Start + model.Length; i++)
                        {
                            var result = Device.programmer.Device8100.CVBitRead(model.Key, Convert.ToByte(i));
                            if (result.IsSuccess)
                            {
                                value = value.SetBit(Convert.ToByte(i), Convert.ToBoolean(result.Data));
                            }
                            else
                            {
                                return result;
                            }
                        }
                        model.Data = value;
                    }
                }
                return new IxdaFen.CVResult(true, 0);
            });

            // An exception from a device call leaves the task faulted. The AggregateException's
            // inner message then becomes the popup text, and the callback is not called. Otherwise
            // the callback runs first and then the result popup.
            readTask.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Read, false, readTask.Exception.InnerException.Message);
                }
                else
                {
                    var result = readTask.Result;
                    callbackMethod?.Invoke(result);
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Read, result.IsSuccess, result.Description);
                }
            });
        }

        /// <summary>
        /// Handles one model. A model flagged Main takes precedence over its Mode and is read as a
        /// whole byte through MainReadCV, using both Key and Address.
        /// </summary>
        private void ReadCVModel(DXCVModel model, Action<IxdaFen.CVResult> callbackMethod)
        {
            if (!CanOperateDeviceForType(IxdaFen.CVOperateType.Read))
            {
                return;
            }

            var readTask = Task.Run(() =>
            {
                if (model.Main)
                {
                    var result = Device.programmer.Device8100.MainReadCV(model.Key, model.Address);
                    if (result.IsSuccess)
                    {
                        model.Data = result.Data;
                    }
                    return result;
                }

                if (model.Mode == CVOperateMode.Byte)
                {
                    var result = Device.programmer.Device8100.ReadCV(model.Key);
                    if (result.IsSuccess)
                    {
                        model.Data = result.Data;
                    }
                    return result;
                }
                else if (model.Mode == CVOperateMode.Bit)
                {
                    var result = Device.programmer.Device8100.CVBitRead(model.Key, model.Position);
                    if (result.IsSuccess)
                    {
                        model.BoolValue = Convert.ToBoolean(result.Data);
                    }
                    return result;
                }
                else
                {
                    // Unlike the batch path, bits are set straight into model.Data as they arrive,
                    // so a failure part-way leaves the bits read so far in the model. The returned
                    // result carries the local value, which is never changed.
                    byte value = 0;
                    for (int i = model.Start; i < model.Start + model.Length; i++)
                    {
                        var result = Device.programmer.Device8100.CVBitRead(model.Key, Convert.ToByte(i));
                        if (result.IsSuccess)
                        {
                            model.Data = model.Data.SetBit(Convert.ToByte(i), Convert.ToBoolean(result.Data));
                        }
                        else
                        {
                            return result;
                        }
                    }
                    return new IxdaFen.CVResult(true, value);
                }
            });

            readTask.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Read, false, readTask.Exception.InnerException.Message);
                }
                else
                {
                    var result = readTask.Result;
                    callbackMethod?.Invoke(result);
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Read, result.IsSuccess, result.Description);
                }
            });
        }

        /// <summary>
        /// Byte mode writes the whole Data byte, and Bit mode writes BoolValue at Position. Bits
        /// mode writes bit i of Data to bit i of the CV for each i in the range and stops at the
        /// first failure.
        /// </summary>
        private void WriteCVModel(DXCVModel model, Action<IxdaFen.CVResult> callbackMethod)
        {
            if (!CanOperateDeviceForType(IxdaFen.CVOperateType.Write))
            {
                return;
            }

            var writeTask = Task.Run(() =>
            {
                if (model.Mode == CVOperateMode.Byte)
                {
                    return Device.programmer.Device8100.WriteCV(model.Key, model.Data);
                }
                else if (model.Mode == CVOperateMode.Bit)
                {
                    return Device.programmer.Device8100.CVBitWrite(model.Key, model.Position, model.BoolValue);
                }
                else
                {
                    // Starts as a failure so that a Length of 0, which makes no calls, is reported
                    // as a failed write.
                    var result = new IxdaFen.CVResult(false, 0);
                    for (int i = model.Start; i < model.Start + model.Length; i++)
                    {
                        result = Device.programmer.Device8100.CVBitWrite(model.Key, Convert.ToByte(i), model.Data.GetBit(Convert.ToByte(i)));
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }
                    return result;
                }
            });

            writeTask.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Write, false, writeTask.Exception.InnerException.Message);
                }
                else
                {
                    var result = writeTask.Result;
                    callbackMethod?.Invoke(result);
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Write, result.IsSuccess, result.Description);
                }
            });
        }

        /// <summary>
        /// Writes models in array order. Any failure stops the whole batch, and models
        /// already written stay written on the decoder.
        /// </summary>
        private void WriteCVModels(DXCVModel[] models, Action<IxdaFen.CVResult> callbackMethod)
        {
            if (!CanOperateDeviceForType(IxdaFen.CVOperateType.Write))
            {
                return;
            }

            var writeTask = Task.Run(() =>
            {
                // Starts as a failure, so an empty array, or one with only modes other than Byte,
                // Bit or Bits, is reported as a failed write.
                var result = new IxdaFen.CVResult(false, 0);
                foreach (var model in models)
                {
                    if (model.Mode == CVOperateMode.Byte)
                    {
                        result = Device.programmer.Device8100.WriteCV(model.Key, model.Data);
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }
                    else if (model.Mode == CVOperateMode.Bit)
                    {
                        result = Device.programmer.Device8100.CVBitWrite(model.Key, model.Position, model.BoolValue);
                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (model.Mode == CVOperateMode.Bits)
                        {
                            for (int i = model.Start; i < model.Start + model.Length; i++)
                            {
                                // Bit i of model.Data goes to bit i of the CV, so Data holds the
                                // range in place and is not shifted down to bit 0.
                                result = Device.programmer.Device8100.CVBitWrite(model.Key, Convert.ToByte(i), model.Data.GetBit(Convert.ToByte(i)));
                                if (!result.IsSuccess)
                                {
                                    break;
                                }
                            }   
                            // A failed bit stops the whole batch, as Byte and Bit failures do.
                            if (!result.IsSuccess)
                            {
                                break;
                            }
                        }
                    }
                }

                return result;
            });

            writeTask.ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Write, false, writeTask.Exception.InnerException.Message);
                }
                else
                {
                    var result = writeTask.Result;
                    callbackMethod?.Invoke(result);
                    OperateDeviceCompletedForType(IxdaFen.CVOperateType.Write, result.IsSuccess, result.Description);
                }
            });
        }
        #endregion
    }
}
