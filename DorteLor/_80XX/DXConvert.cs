/*
 * Turns decoder register, operator and parameter enum values into the Chinese or symbolic text
 * shown in the user interface, and joins them into one-line descriptions of actions and judgments.
 * ToActionFullName and ToJudgmentFullName are the composite entry points. Each decides how to
 * render the value from isBoolRegister, from isDirectionRegister (judgments only) and from the
 * ParameterType flag, then joins register text, operator symbol and value text with no separators.
 * Every mapping returns an empty string or a fixed fallback for an unlisted value instead of
 * throwing. The class keeps no state, so its methods can be called in any order.
 */
namespace DorteLor._80XX
{
    /// <summary>
    /// 包含 DX 特定数据类型转换的工具类。
    /// 将底层的枚举和参数转换为用户界面层面的中文文本。
    /// </summary>
    public static class DXConvert
    {
        /// <summary>
        /// 将寄存器类型枚举转换为对应的中文描述。
        /// </summary>
        public static string ToRegister(DorteLor._80XX.RegistType type)
        {
            // Matches by enum member; any value without an arm, including a byte cast to
            // RegistType by the full-name methods, yields an empty string, which then vanishes
            // from the joined text.
            return type switch
            {
                DorteLor._80XX.RegistType.Jump => "直接跳转",
                DorteLor._80XX.RegistType.UserF_R => "用户F",
                DorteLor._80XX.RegistType.ControllerCommandSpeed_R => "控制器指令速度",
                DorteLor._80XX.RegistType.CurrentSpeed_R => "当前速度",
                DorteLor._80XX.RegistType.CommandDirection_R => "指令方向",
                DorteLor._80XX.RegistType.CurrentDirection_R => "当前方向",
                DorteLor._80XX.RegistType.AccelerationDeceleration_R => "加减速值",
                DorteLor._80XX.RegistType.ElectricalLoad_R => "电机实际负载",
                DorteLor._80XX.RegistType.Decoder_Address => "解码模块地址",
                DorteLor._80XX.RegistType.Slot_Volume => "当前音轨音量",
                DorteLor._80XX.RegistType.AnalogType_R => "模拟状态",

                // 通用可读写寄存器
                DorteLor._80XX.RegistType.DirectionHold_RW => "限制方向状态",
                DorteLor._80XX.RegistType.DirectionHoldValue_RW => "限制方向",
                DorteLor._80XX.RegistType.Timer1_RW => "Timer1",
                DorteLor._80XX.RegistType.Timer2_RW => "Timer2",
                DorteLor._80XX.RegistType.Timer3_RW => "Timer3",
                DorteLor._80XX.RegistType.Timer4_RW => "Timer4",

                // CV 寄存器
                DorteLor._80XX.RegistType.CV1_R => "CV1寄存器",
                DorteLor._80XX.RegistType.CV2_R => "CV2寄存器",
                DorteLor._80XX.RegistType.CV3_R => "CV3寄存器",
                DorteLor._80XX.RegistType.CV4_R => "CV4寄存器",
                DorteLor._80XX.RegistType.CV5_R => "CV5寄存器",
                DorteLor._80XX.RegistType.CV6_R => "CV6寄存器",
                DorteLor._80XX.RegistType.CV7_R => "CV7寄存器",
                DorteLor._80XX.RegistType.CV8_R => "CV8寄存器",
                DorteLor._80XX.RegistType.CV9_R => "CV9寄存器",
                DorteLor._80XX.RegistType.CV10_R => "CV10寄存器",
                DorteLor._80XX.RegistType.CV11_R => "CV11寄存器",
                DorteLor._80XX.RegistType.CV12_R => "CV12寄存器",
                DorteLor._80XX.RegistType.CV13_R => "CV13寄存器",
                DorteLor._80XX.RegistType.CV14_R => "CV14寄存器",
                DorteLor._80XX.RegistType.CV15_R => "CV15寄存器",
                DorteLor._80XX.RegistType.CV16_R => "CV16寄存器",
                DorteLor._80XX.RegistType.CV17_R => "CV17寄存器",
                DorteLor._80XX.RegistType.CV18_R => "CV18寄存器",
                DorteLor._80XX.RegistType.CV19_R => "CV19寄存器",
                DorteLor._80XX.RegistType.CV20_R => "CV20寄存器",
                DorteLor._80XX.RegistType.CV21_R => "CV21寄存器",
                DorteLor._80XX.RegistType.CV22_R => "CV22寄存器",
                DorteLor._80XX.RegistType.CV23_R => "CV23寄存器",
                DorteLor._80XX.RegistType.CV24_R => "CV24寄存器",
                DorteLor._80XX.RegistType.CV25_R => "CV25寄存器",
                DorteLor._80XX.RegistType.CV26_R => "CV26寄存器",
                DorteLor._80XX.RegistType.CV27_R => "CV27寄存器",
                DorteLor._80XX.RegistType.CV28_R => "CV28寄存器",
                DorteLor._80XX.RegistType.CV29_R => "CV29寄存器",
                DorteLor._80XX.RegistType.CV30_R => "CV30寄存器",
                DorteLor._80XX.RegistType.CV31_R => "CV31寄存器",
                DorteLor._80XX.RegistType.CV32_R => "CV32寄存器",

                // 可读写寄存器
                DorteLor._80XX.RegistType.SpeedMaxHold_RW => "极速限制状态",
                DorteLor._80XX.RegistType.SpeedMaxHoldValue_RW => "极速限制值",
                DorteLor._80XX.RegistType.SpeedHold_RW => "速度限制状态",
                DorteLor._80XX.RegistType.SpeedHoldValue_RW => "速度限制值",
                DorteLor._80XX.RegistType.ExchangeParameter1_RW => "交换参数1",
                DorteLor._80XX.RegistType.ExchangeParameter2_RW => "交换参数2",
                DorteLor._80XX.RegistType.ExchangeParameter3_RW => "交换参数3",
                DorteLor._80XX.RegistType.ExchangeParameter4_RW => "交换参数4",
                DorteLor._80XX.RegistType.ExchangeParameter5_RW => "交换参数5",
                DorteLor._80XX.RegistType.ExchangeParameter6_RW => "交换参数6",
                DorteLor._80XX.RegistType.ExchangeParameter7_RW => "交换参数7",
                DorteLor._80XX.RegistType.ExchangeParameter8_RW => "交换参数8",
                DorteLor._80XX.RegistType.ExchangeParameter9_RW => "交换参数9",
                DorteLor._80XX.RegistType.ExchangeParameter10_RW => "交换参数10",
                DorteLor._80XX.RegistType.ExchangeParameter11_RW => "交换参数11",
                DorteLor._80XX.RegistType.ExchangeParameter12_RW => "交换参数12",
                DorteLor._80XX.RegistType.ExchangeParameter13_RW => "交换参数13",
                DorteLor._80XX.RegistType.ExchangeParameter14_RW => "交换参数14",
                DorteLor._80XX.RegistType.ExchangeParameter15_RW => "交换参数15",
                DorteLor._80XX.RegistType.ExchangeParameter16_RW => "交换参数16",
                DorteLor._80XX.RegistType.XAxleVariation_R => "X轴变化量",
                DorteLor._80XX.RegistType.YAxleVariation_R => "Y轴变化量",
                DorteLor._80XX.RegistType.ZAxleVariation_R => "Z轴变化量",
                DorteLor._80XX.RegistType.XAxleAbsolute_R => "X轴绝对值",
                DorteLor._80XX.RegistType.YAxleAbsolute_R => "Y轴绝对值",
                DorteLor._80XX.RegistType.ZAxleAbsolute_R => "Z轴绝对值",
                DorteLor._80XX.RegistType.Random_R => "随机数",
                DorteLor._80XX.RegistType.AutoBrake_Slow_Right_R => "右侧减速信号",
                DorteLor._80XX.RegistType.AutoBrake_Slow_Left_R => "左侧减速信号",
                DorteLor._80XX.RegistType.AutoBrake_Stop_Right_R => "右侧停车信号",
                DorteLor._80XX.RegistType.AutoBrake_Stop_Left_R => "左侧停车信号",
                DorteLor._80XX.RegistType.AutoBrake_Stopped_Right_R => "右侧信号已停车",
                DorteLor._80XX.RegistType.AutoBrake_Stopped_Left_R => "左侧信号已停车",
                DorteLor._80XX.RegistType.AutoReverse_Right_R => "右侧反向",
                DorteLor._80XX.RegistType.AutoReverse_Left_R => "左侧反向",
                DorteLor._80XX.RegistType.AUXInput1_R => "输入事件1",
                DorteLor._80XX.RegistType.AUXInput2_R => "输入事件2",
                DorteLor._80XX.RegistType.AUXInput3_R => "输入事件3",
                DorteLor._80XX.RegistType.AUXInput4_R => "输入事件4",
                DorteLor._80XX.RegistType.AUXInput5_R => "输入事件5",
                DorteLor._80XX.RegistType.AUXInput6_R => "输入事件6",
                DorteLor._80XX.RegistType.AUXInput7_R => "输入事件7",
                DorteLor._80XX.RegistType.AUXInput8_R => "输入事件8",
                DorteLor._80XX.RegistType.AUXInput9_R => "输入事件9",
                DorteLor._80XX.RegistType.AUXInput10_R => "输入事件10",
                DorteLor._80XX.RegistType.AUXInput11_R => "输入事件11",
                DorteLor._80XX.RegistType.AUXInput12_R => "输入事件12",
                DorteLor._80XX.RegistType.AUXInput13_R => "输入事件13",
                DorteLor._80XX.RegistType.AUXInput14_R => "输入事件14",
                DorteLor._80XX.RegistType.AUXInput15_R => "输入事件15",
                DorteLor._80XX.RegistType.AUXInput16_R => "输入事件16",
                DorteLor._80XX.RegistType.AUXF_RW => "AUX F 输出值",
                DorteLor._80XX.RegistType.AUXR_RW => "AUX R 输出值",
                DorteLor._80XX.RegistType.AUX1_RW => "AUX 1 输出值",
                DorteLor._80XX.RegistType.AUX2_RW => "AUX 2 输出值",
                DorteLor._80XX.RegistType.AUX3_RW => "AUX 3 输出值",
                DorteLor._80XX.RegistType.AUX4_RW => "AUX 4 输出值",
                DorteLor._80XX.RegistType.AUX5_RW => "AUX 5 输出值",
                DorteLor._80XX.RegistType.AUX6_RW => "AUX 6 输出值",
                DorteLor._80XX.RegistType.AUX7_RW => "AUX 7 输出值",
                DorteLor._80XX.RegistType.AUX8_RW => "AUX 8 输出值",
                DorteLor._80XX.RegistType.AUX9_RW => "AUX 9 输出值",
                DorteLor._80XX.RegistType.AUX10_RW => "AUX 10 输出值",
                DorteLor._80XX.RegistType.AUX11_RW => "AUX 11 输出值",
                DorteLor._80XX.RegistType.AUX12_RW => "AUX 12 输出值",
                DorteLor._80XX.RegistType.AUX13_RW => "AUX 13 输出值",
                DorteLor._80XX.RegistType.AUX14_RW => "AUX 14 输出值",
                DorteLor._80XX.RegistType.AUX15_RW => "AUX 15 输出值",
                DorteLor._80XX.RegistType.AUX16_RW => "AUX 16 输出值",
                DorteLor._80XX.RegistType.AUX17_RW => "AUX 17 输出值",
                DorteLor._80XX.RegistType.AUX18_RW => "AUX 18 输出值",

                _ => ""
            };
        }

        /// <summary>
        /// 将布尔类型参数转换为文本描述。
        /// </summary>
        public static string ToBool(DorteLor._80XX.ParameterBool value)
        {
            // Only ParameterBool.True gives "True"; every other value, including numbers with no
            // named member, gives "False".
            return value == DorteLor._80XX.ParameterBool.True ? "True" : "False";
        }

        /// <summary>
        /// 将动作运算符枚举转换为对应的中文描述。
        /// </summary>
        public static string ToActionOperation(DorteLor._80XX.ActionOperationType type)
        {
            // Renders the operation as a compound-assignment symbol, e.g. Add as "+=" and Cut as
            // "-="; an unlisted value gives an empty string, so the register and value text run
            // together.
            return type switch
            {
                DorteLor._80XX.ActionOperationType.Equal => "=",
                DorteLor._80XX.ActionOperationType.Add => "+=",
                DorteLor._80XX.ActionOperationType.Cut => "-=",
                DorteLor._80XX.ActionOperationType.Bit => "&=",
                DorteLor._80XX.ActionOperationType.Or => "|=",
                DorteLor._80XX.ActionOperationType.Xor => "^=",
                DorteLor._80XX.ActionOperationType.Nor => "~=",
                DorteLor._80XX.ActionOperationType.Mult => "*=",
                DorteLor._80XX.ActionOperationType.Div => "/=",
                DorteLor._80XX.ActionOperationType.Mod => "%=",
                _ => "",
            };
        }

        /// <summary>
        /// 将条件判断运算符枚举转换为对应的中文描述。
        /// </summary>
        public static string ToJudgmentOperation(DorteLor._80XX.JudgmentOperationType type)
        {
            // Comparison symbols for judgments; an unlisted value gives an empty string.
            return type switch
            {
                DorteLor._80XX.JudgmentOperationType.Equal => "==",
                DorteLor._80XX.JudgmentOperationType.NotEqual => "!=",
                DorteLor._80XX.JudgmentOperationType.More => ">",
                DorteLor._80XX.JudgmentOperationType.MoreOrEqual => ">=",
                DorteLor._80XX.JudgmentOperationType.Less => "<",
                DorteLor._80XX.JudgmentOperationType.LessOrEqual => "<=",
                _ => "",
            };
        }

        /// <summary>
        /// 将方向参数转换为中文描述。
        /// </summary>
        public static string ToDirection(DorteLor._80XX.ParameterDirection value)
        {
            // Two-way choice: only Forward gives 向前 (forward), and every other value, named or
            // not, gives 向后 (backward).
            return value == DorteLor._80XX.ParameterDirection.Forward ? "向前" : "向后";
        }

        /// <summary>
        /// 拼接生成完整的动作操作描述字符串。
        /// </summary>
        public static string ToActionFullName(DorteLor._80XX.RegistType rType, DorteLor._80XX.ActionOperationType oType, bool ParameterType, int value)
        {
            // Value text is picked in priority order. A boolean register always shows True/False
            // whatever ParameterType says; otherwise true ParameterType reads value as another
            // register, and false prints it as a number. The casts truncate, e.g. 300 read as a
            // register becomes (byte)44, and 65537 read as a bool becomes (ushort)1. Unlike
            // ToJudgmentFullName, direction registers get no special case here.
            var valueStr = isBoolRegister(rType)
                ? ToBool((DorteLor._80XX.ParameterBool)(ushort)value)
                : ParameterType
                    ? ToRegister((DorteLor._80XX.RegistType)(byte)value)
                    : value.ToString();
            // Parts are joined with no spaces; e.g. a non-boolean register whose text is R, with
            // Add, value 5 and ParameterType false, gives "R+=5".
            return $"{ToRegister(rType)}{ToActionOperation(oType)}{valueStr}";
        }

        /// <summary>
        /// 判断指定的寄存器是否为布尔类型。
        /// </summary>
        public static bool isBoolRegister(DorteLor._80XX.RegistType type)
        {
            // Besides the five named registers, a register counts as boolean when its numeric
            // value, taken as a byte, lies in 55–62, 96–127 or 160–175 inclusive; e.g. 96 and 127
            // fall inside a range and 128 falls outside all three. If the enum's underlying value
            // can exceed 255, the byte cast truncates it before the range test.
            return type switch
            {
                DorteLor._80XX.RegistType.UserF_R => true,
                DorteLor._80XX.RegistType.AnalogType_R => true,
                _ when (byte)type >= 55 && (byte)type <= 62 => true,
                _ when (byte)type >= 160 && (byte)type <= 175 => true,
                _ when (byte)type >= 96 && (byte)type <= 127 => true,
                DorteLor._80XX.RegistType.SpeedMaxHold_RW => true,
                DorteLor._80XX.RegistType.SpeedHold_RW => true,
                DorteLor._80XX.RegistType.DirectionHold_RW => true,
                _ => false
            };
        }

        /// <summary>
        /// 判断指定的寄存器是否为方向类型。
        /// </summary>
        public static bool isDirectionRegister(DorteLor._80XX.RegistType type)
        {
            // True for just three registers: command direction, current direction and the
            // direction-hold value; the direction-hold on/off flag is instead listed as boolean in
            // isBoolRegister.
            return type is DorteLor._80XX.RegistType.CommandDirection_R or DorteLor._80XX.RegistType.CurrentDirection_R ||
                   type is DorteLor._80XX.RegistType.DirectionHoldValue_RW;
        }

        /// <summary>
        /// 拼接生成完整的条件判断描述字符串。
        /// </summary>
        public static string ToJudgmentFullName(DorteLor._80XX.RegistType rType, DorteLor._80XX.JudgmentOperationType oType, bool ParameterType, int value)
        {
            // A jump has no comparison, so oType and value are ignored and only the Jump register
            // text 直接跳转 is returned.
            if (rType == DorteLor._80XX.RegistType.Jump)
                return ToRegister(DorteLor._80XX.RegistType.Jump);

            // Same priority as ToActionFullName with one extra step: boolean first, then direction
            // registers shown as 向前/向后, then a register name when ParameterType is true, else the
            // number. Because the boolean test runs first, a direction register whose value lies
            // in a boolean range would print as True/False.
            var valueStr = isBoolRegister(rType)
                ? ToBool((DorteLor._80XX.ParameterBool)(ushort)value)
                : isDirectionRegister(rType)
                    ? ToDirection((DorteLor._80XX.ParameterDirection)(ushort)value)
                    : ParameterType
                        ? ToRegister((DorteLor._80XX.RegistType)(byte)value)
                        : value.ToString();
            // Joined like the action text; e.g. a direction register whose text is D, with Equal
            // and a value equal to ParameterDirection.Forward, gives "D==向前".
            return $"{ToRegister(rType)}" +
                   $"{ToJudgmentOperation(oType)}" +
                   $"{valueStr}";
        }
    }
}
