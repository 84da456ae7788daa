/*
 * Collects a motor's DXCVModel entries, each identified by a key, and groups them into arrays for
 * binding. The constructor creates every entry. DirectionSpeedType, SpeedSampling and
 * SpeedParameter build a fresh array from the current property values on each read. Because the
 * properties are plain auto-properties, replacing an entry raises no change notification, either
 * for the entry or for the groups that contain it.
 */
using dorviRo.Utilities;

namespace dorviRo.Model
{
    public class DXMotorModel : BaseViewModel
    {
        public DXMotorModel()
        {
            // Direction, SpeedType and SamplingMode share key 29 at positions 0, 4 and 7.
            // DXDecoderModel places its entries on positions 1 to 3 of the same key.
            Direction = new DXCVModel { Key = 29, Position = 0 };
            SpeedType = new DXCVModel { Key = 29, Position = 4 };

            Frequency = new DXCVModel { Key = 9 };

            // The curve entries are ordered by keys 2, 6 and 5 rather than ascending, so code that
            // indexes this array finds "CV6" at index 1.
            CurveValues = new[]
            {
                new DXCVModel{Key=0x02,Name="CV2"},
                new DXCVModel{Key=0x06,Name="CV6"},
                new DXCVModel{Key=0x05,Name="CV5"}
            };
            TableValues = new DXCVModel[28];
            // Keys run from 67 at index 0 to 94 at index 27, while Name carries the index rather
            // than the key. Entry 0 is therefore named "CV0" but has key 67.
            for (ushort i = 0; i < 28; i++)
            {
                TableValues[i] = new DXCVModel { Key = (ushort)(i + 67), Name = "CV" + i };
            }

            //电机
            Protect = new DXCVModel { Key = 53 };
            Output = new DXCVModel { Key = 55 };

            //速度检测
            SamplingMode = new DXCVModel { Key = 29, Position = 7 };
            // SamplingInterval is the one entry in this model that is given Start and Length.
            SamplingInterval = new DXCVModel { Key = 56, Start = 0, Length = 7 };
            SamplingOutputTime = new DXCVModel { Key = 57 };

            //速度控制
            OutputRadio = new DXCVModel { Key = 58 };
            ParameterP = new DXCVModel { Key = 59 };
            ParameterI = new DXCVModel { Key = 60 };
            ParameterD = new DXCVModel { Key = 61 };
            UpperLimit = new DXCVModel { Key = 62 };
            LowerLimit = new DXCVModel { Key = 63 };
            InertiaCompensation = new DXCVModel { Key = 64 };
        }

        public DXCVModel[] TableValues { get; set; }

        public DXCVModel[] CurveValues { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public DXCVModel Direction { get; set; }

        /// <summary>
        /// 速度类型
        /// </summary>
        public DXCVModel SpeedType { get; set; }

        /// <summary>
        /// 方向速度类型
        /// </summary>
        public DXCVModel[] DirectionSpeedType => new[] { Direction, SpeedType };

        /// <summary>
        /// 频率
        /// </summary>
        public DXCVModel Frequency { get; set; }

        /// <summary>
        /// 死区保护
        /// </summary>
        public DXCVModel Protect { get; set; }
        /// <summary>
        /// 电机直流输出占空比
        /// </summary>
        public DXCVModel Output { get; set; }

        /// <summary>
        /// 速度采样模式
        /// </summary>
        public DXCVModel SamplingMode { get; set; }

        /// <summary>
        /// 速度采样间隔
        /// </summary>
        public DXCVModel SamplingInterval { get; set; }

        /// <summary>
        /// 速度控制周期输出电流
        /// </summary>
        public DXCVModel SamplingOutputTime { get; set; }

        /// <summary>
        /// 速度采样设置
        /// </summary>
        public DXCVModel[] SpeedSampling => new[] { SamplingMode, SamplingInterval, SamplingOutputTime };

        /// <summary>
        /// 速度控制输出系数
        /// </summary>
        public DXCVModel OutputRadio { get; set; }

        /// <summary>
        /// 速度控制系数P
        /// </summary>
        public DXCVModel ParameterP { get; set; }

        /// <summary>
        /// 速度控制系数I
        /// </summary>
        public DXCVModel ParameterI { get; set; }

        /// <summary>
        /// 速度控制系数D
        /// </summary>
        public DXCVModel ParameterD { get; set; }

        /// <summary>
        /// 速度控制输出上限
        /// </summary>
        public DXCVModel UpperLimit { get; set; }

        /// <summary>
        /// 速度控制输出下限
        /// </summary>
        public DXCVModel LowerLimit { get; set; }

        /// <summary>
        /// 惯性补偿量
        /// </summary>
        public DXCVModel InertiaCompensation { get; set; }

        /// <summary>
        /// 速度控制参数
        /// </summary>
        public DXCVModel[] SpeedParameter => new[] {
        OutputRadio, ParameterP,ParameterI,ParameterD,UpperLimit,LowerLimit,InertiaCompensation };

    }
}
