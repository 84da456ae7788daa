/*
 * Wraps one DataRow that holds a single condition: a register selector, an operator byte whose top
 * bit is a flag, and a signed 32-bit parameter. The properties read and write those columns on
 * every access. Judgment_Byte packs them into a 4-byte image. get_Judgment tests the condition
 * against a decoder_register snapshot: it takes the left value from the register named by
 * Register_Type, and the right value either from the literal Parameter_Value or, when the flag is
 * set, from the register named in the parameter's low byte. It then applies the operator. Nothing
 * is cached, so edits made to the row elsewhere show up at once, and after Delete the wrapper
 * should not be used.
 */
using System;
using System.Data;

namespace DorteLor._80XX
{
    /// <summary>
    /// Stores no values of its own: every property goes straight to the wrapped row, so two
    /// wrappers around the same row always agree.
    /// </summary>
    public class Sound_Judgment
    {
        /// <summary>
        /// The backing row, set once by the constructor. The code expects the columns Judgment_ID,
        /// Connector_ID, Register_Type, Operation_Type and Parameter_Value, and the direct casts
        /// below also expect Byte and Int32 column types.
        /// </summary>
        DataRow dataRow;

        /// <summary>
        /// 获取条件判断序号
        /// </summary>
        public UInt32 Judgment_ID
        {
            // Convert.ToUInt32 accepts any numeric column type, unlike the direct casts used by
            // the other properties. A negative or DBNull value throws here.
            get { return Convert.ToUInt32(dataRow["Judgment_ID"]); }
        }

        /// <summary>
        /// 获取连接器序号
        /// </summary>
        public UInt16 Connector_ID
        {
            // Convert.ToUInt16 throws OverflowException for values outside 0..65535, so the column
            // must hold only values in that range.
            get { return Convert.ToUInt16(dataRow["Connector_ID"]); }
        }



        /// <summary>
        /// Read-only text form of the condition. It is rebuilt on every read from the current row
        /// values, so it never goes stale.
        /// </summary>
        public string Full_Name
        {
            get {
                // Passes the masked operator and the flag as separate arguments, so the name
                // builder sees the same split that get_Judgment uses.
                return DXConvert.ToJudgmentFullName((RegistType)Register_Type, (JudgmentOperationType)Operation_Type, Parameter_Type, Parameter_Value);
            }    
        }
        /// <summary>
        /// 获取或设置类型值
        /// </summary>
        public Byte Register_Type
        {
            // The unboxing cast needs the column to hold a boxed Byte. An Int32 or DBNull value
            // throws InvalidCastException rather than converting.
            get { return (Byte)dataRow["Register_Type"]; }
            set { dataRow["Register_Type"] = value; }
        }
        /// <summary>
        /// 获取或设置运算符类型值
        /// </summary>
        public Byte Operation_Type
        {
            // Masks off bit 7, which belongs to Parameter_Type, and leaves only the operator code
            // in 0..0x7F. Example: a stored 0x83 reads back as 0x03.
            get { return (Byte)((Byte)dataRow["Operation_Type"] & 0x7f); }
            // Keeps bit 7 from the stored byte, drops the old low seven bits, then ORs in value.
            // Example: stored 0x85 with value 0x02 gives 0x82. The value is expected in 0..0x7F,
            // because any bit 7 in it would also turn the flag on.
            set { dataRow["Operation_Type"] = ((Byte)dataRow["Operation_Type"] & 0x80) | value; }
        }

        /// <summary>
        /// Raw access to the whole Operation_Type byte, including the Parameter_Type flag in bit 7.
        /// Writing here replaces both the operator code and the flag at once.
        /// </summary>
        public Byte OperationType
        {
            get { return (Byte)dataRow["Operation_Type"]; }
            set { dataRow["Operation_Type"] = value; }
        }
        /// <summary>
        /// 获取或设置参数类型值
        /// </summary>
        public Boolean Parameter_Type
        {
            // The flag lives in bit 7 of the Operation_Type column, not in a column of its own.
            // Example: a stored 0x83 gives true, and 0x03 gives false.
            get { return ((Byte)dataRow["Operation_Type"] & 0x80) > 0; }
            // Sets or clears only bit 7 and leaves the operator code alone. Example: 0x03 becomes
            // 0x83 when set to true, and 0x83 becomes 0x03 when set to false.
            set { if (value) dataRow["Operation_Type"] = (Byte)dataRow["Operation_Type"] | 0x80;
                else dataRow["Operation_Type"] = (Byte)dataRow["Operation_Type"] & 0x7f;
            }
        }
        /// <summary>
        /// 获取或设置参数数值
        /// </summary>
        public Int32 Parameter_Value
        {
            // When Parameter_Type is false, this is the literal right-hand value of the
            // comparison. When it is true, its low byte selects a source register in get_Judgment.
            // The direct cast requires an Int32 column.
            get { return (Int32)dataRow["Parameter_Value"]; }
            set { dataRow["Parameter_Value"] = value; }
        }
        /// <summary>
        /// 获取解码器寄存器数据
        /// </summary>
        public Byte[] Judgment_Byte
        {
            // Builds a new 4-byte array on each read in this order: register byte, raw operator
            // byte (flag included), then the parameter's low 16 bits in little-endian order.
            get
            {
                Byte[] bytes = new Byte[4];
                bytes[0] = (Byte)dataRow["Register_Type"];
                bytes[1] = (Byte)dataRow["Operation_Type"];
                // Low byte of the parameter. Example: Parameter_Value 0x1234 gives 0x34 here.
                bytes[2] = (Byte)((Int32)dataRow["Parameter_Value"] & 0x00ff);
                // Second byte of the parameter, shifted down. For 0x1234 this gives 0x12. Bits
                // 16..31 are dropped, so values beyond 16 bits do not survive packing; 0x12345
                // packs the same as 0x2345.
                bytes[3] = (Byte)(((Int32)dataRow["Parameter_Value"] & 0xff00) >> 8);
                return bytes;
            }
        }

        /// <summary>
        /// Only stores the reference; it does not check that the row exists, is not null, or has
        /// the expected columns. Errors show up on first property access.
        /// </summary>
        public Sound_Judgment(DataRow dr)
        {
            dataRow = dr;
        }

        /// <summary>
        /// Returns true if DataRow.Delete did not throw, and false on any exception. Once the row's
        /// current values are gone, reading properties through this wrapper can throw.
        /// </summary>
        public Boolean Delete()
        {
            try
            {
                // An Added row is removed from its table outright, while other rows are marked
                // Deleted until AcceptChanges.
                dataRow.Delete();
                return true;
            }
            catch
            {
                // Every exception type is turned into false, so the caller cannot tell why the
                // delete failed.
                return false;
            }
        }

        /// <summary>
        /// 条件判断队列
        /// </summary>
        /// <param name="decoder_register"></param>
        public Boolean get_Judgment(ref DXDecoder_Register decoder_register)
        {
            // Left-hand value of the comparison, filled by the first switch. It stays 0 only for
            // registers that actually read as 0.
            Int32 data = 0;
            Int32 limit = 0xFFFF;
            // First stage: choose the left value from Register_Type. Cases that return here end
            // the evaluation before the parameter or operator is looked at.
            switch ((DECODER_REGISTER_TYPE)Register_Type)
            {
                #region [判断标志值]
                // Always-true condition: returns true before Parameter_Type, Parameter_Value or
                // the operator are considered.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_TRUE:
                    return true;
                #endregion
                #region [机车速度标志]
                // On/off states are turned into 0xFFFF or 0x0000, so a condition can test them
                // with EQUAL or NOTEQUAL against a literal 0xFFFF or 0. Example: all functions on,
                // EQUAL, parameter 0xFFFF gives true.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_FUNCTION_R:
                    data = (decoder_register._decoder_function_all == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_TARGET_R:
                    // Dividing by 0x100 drops the low byte, so the comparison works on the coarse
                    // part of the speed. Example: 0x1A80 becomes 0x1A (26). Integer division
                    // truncates.
                    data = decoder_register._decoder_moto_target_speed / 0x100;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_VALUE_R:
                    data = decoder_register._decoder_moto_current_speed / 0x100;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_DIRECTION_TARGET_R:
                    data = (decoder_register._decoder_moto_target_dir == Decoder_Direction.FORWARD) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_DIRECTION_VALUE_R:
                    data = (decoder_register._decoder_moto_current_dir == Decoder_Direction.FORWARD) ? 0xFFFF : 0x0000;
                    break;

                case DECODER_REGISTER_TYPE.REGISTER_TYPE_DRIVE_ACCELERATION_VALUE_R:
                    // Target minus current, each first reduced by /0x100, so the result can be
                    // negative. Example: target 0x0A00 and current 0x1E00 give 10 - 30 = -20,
                    // which matters for GREATER_THAN and LESS_THAN.
                    data = (decoder_register._decoder_moto_target_speed / 0x100) - (decoder_register._decoder_moto_current_speed / 0x100);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EMF_LOAD_R:
                    // Output speed minus current speed, both scaled the same way as above. It can
                    // also be negative, and the comparison below is signed.
                    data = (decoder_register._decoder_moto_output_speed / 0x100) - (decoder_register._decoder_moto_current_speed / 0x100);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_ANALOG_R:
                    data = (decoder_register._decoder_is_analog == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_DECODER_ADDRESS_R:
                    // A fixed 3, not a value read from decoder_register. The parameter side of
                    // this register below uses the same constant.
                    data = 0x3;
                    break;
                #endregion
                #region [速度标志]
                // Limit on/off state, given as 0xFFFF or 0x0000 like the other flags.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_MAX_RW:
                    data = (decoder_register._decoder_is_speed_max_limit == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_MAX_VALUE_RW:
                    // Unlike the motor speeds, the limit values are used as stored, with no /0x100
                    // scaling. A condition that compares a speed against them must allow for the
                    // different scale.
                    data = (decoder_register._decoder_speed_max_limit_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_HOLD_RW:
                    data = (decoder_register._decoder_is_speed_limit == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_HOLD_VALUE_RW:
                    data = (decoder_register._decoder_speed_limit_value);
                    break;
                #endregion
                #region [解码器缓存寄存器]
                // Registers 1..16 map to array indices 0..15, so _decoder_user_register needs at
                // least 16 entries or the matching case throws IndexOutOfRangeException.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_1_RW:
                    data = (decoder_register._decoder_user_register[0]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_2_RW:
                    data = (decoder_register._decoder_user_register[1]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_3_RW:
                    data = (decoder_register._decoder_user_register[2]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_4_RW:
                    data = (decoder_register._decoder_user_register[3]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_5_RW:
                    data = (decoder_register._decoder_user_register[4]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_6_RW:
                    data = (decoder_register._decoder_user_register[5]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_7_RW:
                    data = (decoder_register._decoder_user_register[6]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_8_RW:
                    data = (decoder_register._decoder_user_register[7]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_9_RW:
                    data = (decoder_register._decoder_user_register[8]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_10_RW:
                    data = (decoder_register._decoder_user_register[9]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_11_RW:
                    data = (decoder_register._decoder_user_register[10]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_12_RW:
                    data = (decoder_register._decoder_user_register[11]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_13_RW:
                    data = (decoder_register._decoder_user_register[12]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_14_RW:
                    data = (decoder_register._decoder_user_register[13]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_15_RW:
                    data = (decoder_register._decoder_user_register[14]);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_16_RW:
                    data = (decoder_register._decoder_user_register[15]);
                    break;
                #endregion
                #region [三轴传感器标志]
                // Raw axis readings and their change values, used as stored with no scaling. Their
                // sign carries through to the signed comparison.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_X_ACCELERATION_VALUE_R:
                    data = (decoder_register._decoder_lis_3D_x);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Y_ACCELERATION_VALUE_R:
                    data = (decoder_register._decoder_lis_3D_y);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Z_ACCELERATION_VALUE_R:
                    data = (decoder_register._decoder_lis_3D_z);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_X_ACCELERATION_CHANGE_R:
                    data = (decoder_register._decoder_lis_3D_x_change);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Y_ACCELERATION_CHANGE_R:
                    data = (decoder_register._decoder_lis_3D_y_change);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Z_ACCELERATION_CHANGE_R:
                    data = (decoder_register._decoder_lis_3D_z_change);
                    break;
                #endregion
                #region [随机数寄存器标志]
                // The current contents of the random-number register at the time of the call.
                // Evaluating the same condition twice gives the same result only if the caller's
                // snapshot has not changed.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_RNG_R:
                    data = (decoder_register._decoder_rng_register);
                    break;
                #endregion
                #region [解码器事件标志]
                // Events 1..32 map to indices 0..31 of _decoder_event, which needs at least 32
                // entries. A set event reads as 0xFFFF and a clear one as 0x0000.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_1_RW:
                    data = (decoder_register._decoder_event[0] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_2_RW:
                    data = (decoder_register._decoder_event[1] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_3_RW:
                    data = (decoder_register._decoder_event[2] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_4_RW:
                    data = (decoder_register._decoder_event[3] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_5_RW:
                    data = (decoder_register._decoder_event[4] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_6_RW:
                    data = (decoder_register._decoder_event[5] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_7_RW:
                    data = (decoder_register._decoder_event[6] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_8_RW:
                    data = (decoder_register._decoder_event[7] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_9_RW:
                    data = (decoder_register._decoder_event[8] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_10_RW:
                    data = (decoder_register._decoder_event[9] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_11_RW:
                    data = (decoder_register._decoder_event[10] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_12_RW:
                    data = (decoder_register._decoder_event[11] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_13_RW:
                    data = (decoder_register._decoder_event[12] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_14_RW:
                    data = (decoder_register._decoder_event[13] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_15_RW:
                    data = (decoder_register._decoder_event[14] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_16_RW:
                    data = (decoder_register._decoder_event[15] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_17_RW:
                    data = (decoder_register._decoder_event[16] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_18_RW:
                    data = (decoder_register._decoder_event[17] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_19_RW:
                    data = (decoder_register._decoder_event[18] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_20_RW:
                    data = (decoder_register._decoder_event[19] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_21_RW:
                    data = (decoder_register._decoder_event[20] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_22_RW:
                    data = (decoder_register._decoder_event[21] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_23_RW:
                    data = (decoder_register._decoder_event[22] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_24_RW:
                    data = (decoder_register._decoder_event[23] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_25_RW:
                    data = (decoder_register._decoder_event[24] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_26_RW:
                    data = (decoder_register._decoder_event[25] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_27_RW:
                    data = (decoder_register._decoder_event[26] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_28_RW:
                    data = (decoder_register._decoder_event[27] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_29_RW:
                    data = (decoder_register._decoder_event[28] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_30_RW:
                    data = (decoder_register._decoder_event[29] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_31_RW:
                    data = (decoder_register._decoder_event[30] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_32_RW:
                    data = (decoder_register._decoder_event[31] == true) ? 0xFFFF : 0x0000;
                    break;
                #endregion
                #region [解码器通用寄存器]
                // CV_1..CV_32 are not contiguous: 1..8 map to _decoder_cv_115..122, 9..16 to
                // 234..241, and 17..32 to 300..315. The parameter switch below repeats this same
                // mapping, so any change has to be made in both places.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_1_R:
                    data = (decoder_register._decoder_cv_115);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_2_R:
                    data = (decoder_register._decoder_cv_116);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_3_R:
                    data = (decoder_register._decoder_cv_117);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_4_R:
                    data = (decoder_register._decoder_cv_118);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_5_R:
                    data = (decoder_register._decoder_cv_119);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_6_R:
                    data = (decoder_register._decoder_cv_120);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_7_R:
                    data = (decoder_register._decoder_cv_121);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_8_R:
                    data = (decoder_register._decoder_cv_122);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_9_R:
                    data = (decoder_register._decoder_cv_234);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_10_R:
                    data = (decoder_register._decoder_cv_235);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_11_R:
                    data = (decoder_register._decoder_cv_236);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_12_R:
                    data = (decoder_register._decoder_cv_237);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_13_R:
                    data = (decoder_register._decoder_cv_238);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_14_R:
                    data = (decoder_register._decoder_cv_239);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_15_R:
                    data = (decoder_register._decoder_cv_240);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_16_R:
                    data = (decoder_register._decoder_cv_241);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_17_R:
                    data = (decoder_register._decoder_cv_300);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_18_R:
                    data = (decoder_register._decoder_cv_301);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_19_R:
                    data = (decoder_register._decoder_cv_302);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_20_R:
                    data = (decoder_register._decoder_cv_303);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_21_R:
                    data = (decoder_register._decoder_cv_304);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_22_R:
                    data = (decoder_register._decoder_cv_305);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_23_R:
                    data = (decoder_register._decoder_cv_306);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_24_R:
                    data = (decoder_register._decoder_cv_307);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_25_R:
                    data = (decoder_register._decoder_cv_308);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_26_R:
                    data = (decoder_register._decoder_cv_309);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_27_R:
                    data = (decoder_register._decoder_cv_310);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_28_R:
                    data = (decoder_register._decoder_cv_311);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_29_R:
                    data = (decoder_register._decoder_cv_312);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_30_R:
                    data = (decoder_register._decoder_cv_313);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_31_R:
                    data = (decoder_register._decoder_cv_314);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_32_R:
                    data = (decoder_register._decoder_cv_315);
                    break;
                #endregion
                #region [解码器静态数据端子]
                // Inputs 1..16 map to indices 0..15 of _decoder_aux_input, each turned into 0xFFFF
                // or 0x0000.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_1_R:
                    data = (decoder_register._decoder_aux_input[0] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_2_R:
                    data = (decoder_register._decoder_aux_input[1] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_3_R:
                    data = (decoder_register._decoder_aux_input[2] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_4_R:
                    data = (decoder_register._decoder_aux_input[3] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_5_R:
                    data = (decoder_register._decoder_aux_input[4] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_6_R:
                    data = (decoder_register._decoder_aux_input[5] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_7_R:
                    data = (decoder_register._decoder_aux_input[6] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_8_R:
                    data = (decoder_register._decoder_aux_input[7] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_9_R:
                    data = (decoder_register._decoder_aux_input[8] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_10_R:
                    data = (decoder_register._decoder_aux_input[9] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_11_R:
                    data = (decoder_register._decoder_aux_input[10] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_12_R:
                    data = (decoder_register._decoder_aux_input[11] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_13_R:
                    data = (decoder_register._decoder_aux_input[12] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_14_R:
                    data = (decoder_register._decoder_aux_input[13] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_15_R:
                    data = (decoder_register._decoder_aux_input[14] == true) ? 0xFFFF : 0x0000;
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_INPUT_16_R:
                    data = (decoder_register._decoder_aux_input[15] == true) ? 0xFFFF : 0x0000;
                    break;
                #endregion

                #region[retain code]
                // Register types in this group and the next two are recognised but have no value
                // source here. Any condition on them evaluates to false, whatever the operator or
                // parameter.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SLOT_VOLUME_R:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_1_R:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_2_R:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_3_R:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_4_R:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_AUX_5_R:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_TIMER1_VALUE_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_TIMER2_VALUE_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_TIMER3_VALUE_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_TIMER4_VALUE_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_3_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_4_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_5_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER3_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_TIMER4_RW:
                    return false;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_DIRECTION_HOLD_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_DIRECTION_HOLD_VALUE_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_3_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_4_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_5_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_6_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_7_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DYM_8_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_ACCEL_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_ACCEL_2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DRIVE_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_AUX_DRIVE_2_RW:
                    return false;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_F_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_R_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_3_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_4_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_5_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_6_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_7_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_8_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_9_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_10_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_11_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_12_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_13_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_14_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_15_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_16_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_17_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_AUX_18_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_F_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_R_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_1_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_2_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_3_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_4_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_5_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_6_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_7_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_8_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_9_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_10_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_11_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_12_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_13_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_14_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_15_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_16_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_17_RW:
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_MIXER_VARIABLE_USER_AUX_18_RW:
                    return false;
                #endregion
                // Any Register_Type byte not named above, including values with no matching enum
                // member, makes the condition false.
                default:
                    return false;
            }

            // Second stage: choose the right-hand value. Bit 7 of Operation_Type decides whether
            // Parameter_Value is a literal or a register selector.
            if (Parameter_Type)
            {
                // Only the low byte selects the source register, and the upper bits are ignored
                // for the choice. Example: Parameter_Value 0x0123 selects register type 0x23.
                switch ((DECODER_REGISTER_TYPE)(Parameter_Value & 0x00ff))
                {
                    #region [机车速度标志]

                    // This switch covers only numeric registers. On/off registers such as
                    // function, direction, analog, events and auxiliary inputs, and the speed
                    // limit registers, are absent, so selecting one of them falls through to
                    // default.
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_TARGET_R:
                        limit = decoder_register._decoder_moto_target_speed / 0x100;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_VALUE_R:
                        limit = decoder_register._decoder_moto_current_speed / 0x100;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_DRIVE_ACCELERATION_VALUE_R:
                        limit = (decoder_register._decoder_moto_target_speed / 0x100) - (decoder_register._decoder_moto_current_speed / 0x100);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_EMF_LOAD_R:
                        limit = (decoder_register._decoder_moto_output_speed / 0x100) - (decoder_register._decoder_moto_current_speed / 0x100);
                        break;
                    // Same fixed 3 as in the first switch, so comparing the address register with
                    // itself through the flag path gives equality.
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_DECODER_ADDRESS_R:
                        limit = 0x3;
                        break;
                    #endregion
                    #region [解码器缓存寄存器]
                    // Same index mapping and array length need as in the first switch: parameters
                    // 1..16 use entries 0..15.
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_1_RW:
                        limit = (decoder_register._decoder_user_register[0]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_2_RW:
                        limit = (decoder_register._decoder_user_register[1]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_3_RW:
                        limit = (decoder_register._decoder_user_register[2]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_4_RW:
                        limit = (decoder_register._decoder_user_register[3]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_5_RW:
                        limit = (decoder_register._decoder_user_register[4]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_6_RW:
                        limit = (decoder_register._decoder_user_register[5]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_7_RW:
                        limit = (decoder_register._decoder_user_register[6]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_8_RW:
                        limit = (decoder_register._decoder_user_register[7]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_9_RW:
                        limit = (decoder_register._decoder_user_register[8]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_10_RW:
                        limit = (decoder_register._decoder_user_register[9]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_11_RW:
                        limit = (decoder_register._decoder_user_register[10]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_12_RW:
                        limit = (decoder_register._decoder_user_register[11]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_13_RW:
                        limit = (decoder_register._decoder_user_register[12]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_14_RW:
                        limit = (decoder_register._decoder_user_register[13]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_15_RW:
                        limit = (decoder_register._decoder_user_register[14]);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_16_RW:
                        limit = (decoder_register._decoder_user_register[15]);
                        break;
                    #endregion
                    #region [三轴传感器标志]
                    // Raw axis values, matching the left-side cases, so one axis can be compared
                    // directly with another.
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_X_ACCELERATION_VALUE_R:
                        limit = (decoder_register._decoder_lis_3D_x);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Y_ACCELERATION_VALUE_R:
                        limit = (decoder_register._decoder_lis_3D_y);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Z_ACCELERATION_VALUE_R:
                        limit = (decoder_register._decoder_lis_3D_z);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_X_ACCELERATION_CHANGE_R:
                        limit = (decoder_register._decoder_lis_3D_x_change);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Y_ACCELERATION_CHANGE_R:
                        limit = (decoder_register._decoder_lis_3D_y_change);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Z_ACCELERATION_CHANGE_R:
                        limit = (decoder_register._decoder_lis_3D_z_change);
                        break;
                    #endregion
                    #region [随机数寄存器标志]
                    // Reads the same snapshot field as the left side. A condition comparing the
                    // random-number register with itself therefore always sees equal values.
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_RNG_R:
                        limit = (decoder_register._decoder_rng_register);
                        break;
                    #endregion
                    #region [解码器通用寄存器]
                    // Mirrors the CV mapping of the first switch: 1..8 use 115..122, 9..16 use
                    // 234..241, and 17..32 use 300..315.
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_1_R:
                        limit = (decoder_register._decoder_cv_115);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_2_R:
                        limit = (decoder_register._decoder_cv_116);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_3_R:
                        limit = (decoder_register._decoder_cv_117);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_4_R:
                        limit = (decoder_register._decoder_cv_118);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_5_R:
                        limit = (decoder_register._decoder_cv_119);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_6_R:
                        limit = (decoder_register._decoder_cv_120);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_7_R:
                        limit = (decoder_register._decoder_cv_121);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_8_R:
                        limit = (decoder_register._decoder_cv_122);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_9_R:
                        limit = (decoder_register._decoder_cv_234);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_10_R:
                        limit = (decoder_register._decoder_cv_235);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_11_R:
                        limit = (decoder_register._decoder_cv_236);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_12_R:
                        limit = (decoder_register._decoder_cv_237);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_13_R:
                        limit = (decoder_register._decoder_cv_238);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_14_R:
                        limit = (decoder_register._decoder_cv_239);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_15_R:
                        limit = (decoder_register._decoder_cv_240);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_16_R:
                        limit = (decoder_register._decoder_cv_241);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_17_R:
                        limit = (decoder_register._decoder_cv_300);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_18_R:
                        limit = (decoder_register._decoder_cv_301);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_19_R:
                        limit = (decoder_register._decoder_cv_302);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_20_R:
                        limit = (decoder_register._decoder_cv_303);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_21_R:
                        limit = (decoder_register._decoder_cv_304);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_22_R:
                        limit = (decoder_register._decoder_cv_305);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_23_R:
                        limit = (decoder_register._decoder_cv_306);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_24_R:
                        limit = (decoder_register._decoder_cv_307);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_25_R:
                        limit = (decoder_register._decoder_cv_308);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_26_R:
                        limit = (decoder_register._decoder_cv_309);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_27_R:
                        limit = (decoder_register._decoder_cv_310);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_28_R:
                        limit = (decoder_register._decoder_cv_311);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_29_R:
                        limit = (decoder_register._decoder_cv_312);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_30_R:
                        limit = (decoder_register._decoder_cv_313);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_31_R:
                        limit = (decoder_register._decoder_cv_314);
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_32_R:
                        limit = (decoder_register._decoder_cv_315);
                        break;
                    #endregion
                    // A selector that names no listed register falls back to the whole
                    // Parameter_Value as a literal, selector byte included. Example: 0x0105 whose
                    // low byte is not listed compares against 0x0105 (261).
                    default:
                        limit = Parameter_Value;
                        break;
                }
            }
            else
            {
                // Without the flag the full 32-bit value is the literal, even though Judgment_Byte
                // keeps only its low 16 bits.
                limit = Parameter_Value;
            }

            // Masks bit 7 again so that the Parameter_Type flag never changes which operator is
            // chosen. Operation_Type is already masked, so the result is the same.
            switch ((DECODER_OPERATOR_TYPE)(Operation_Type & 0x7F))
            {
                // Comparisons are signed 32-bit. Example: data 26 with limit 20 is true for
                // GREATER_THAN, NOTEQUAL and GREATER_OR_EQUAL_THAN, and false for the other three.
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_EQUAL: return data == limit;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_NOTEQUAL: return data != limit;
                // Negative differences from the acceleration and load registers compare below any
                // non-negative limit. Example: data -20 with limit 0 is false for GREATER_THAN and
                // true for LESS_THAN.
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_GREATER_THAN: return data > limit;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_GREATER_OR_EQUAL_THAN:return data >= limit;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_LESS_THAN: return data < limit;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_LESS_OR_EQUAL_THAN:return data <= limit;
                // An operator code outside the six listed makes the condition false, even when the
                // register lookup succeeded.
                default: return false;
            }
        }
    }
}
