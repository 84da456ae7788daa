/*
 * Wraps one DataRow that describes a single register action: a target register code, an operation
 * code and an operand-kind flag packed into one byte, and an integer operand. Callers can read and
 * edit those columns, pack them into four bytes and run the action. Every property reads or writes
 * the row directly, so the object keeps no state of its own beyond the row reference. do_action
 * first resolves the operand, either the literal Parameter_Value or a value read out of a
 * DXDecoder_Register selected by Parameter_Value's low byte. It then picks a writable field by
 * Register_Type and hands both to do_operator_int or do_operator_bool, which apply the operation
 * named by Operation_Type. Operation_Type and Parameter_Type share the Operation_Config byte, so a
 * write to one must keep the other's bits.
 */
using System;
using System.Data;

namespace DorteLor._80XX
{
    /// <summary>
    /// Instances hold no copies of the row's values, so several wrappers over the same row always
    /// agree with each other.
    /// </summary>
    public class Sound_Action
    {
        /// <summary>
        /// The row that holds every value; no column is cached here, so edits made through the row
        /// or through another wrapper show up at once. It is set only in the constructor and never
        /// checked, so a null row fails on the first property access with NullReferenceException.
        /// </summary>
        private DataRow dataRow;

        /// <summary>
        /// Id值.
        /// </summary>
        public uint Action_ID
        {
            // Convert.ToUInt32 accepts any numeric column type whose value is in range, unlike the
            // direct unboxing casts used by the byte and int properties, which need the stored
            // object to be exactly that type; a DBNull value makes Convert throw
            // InvalidCastException.
            get { return Convert.ToUInt32(dataRow["Action_ID"]); }
        }

        /// <summary>
        /// 连接器Id.
        /// </summary>
        public ushort Connector_ID
        {
            // Same conversion rule as Action_ID, narrowed to 16 bits; a stored value outside 0 to
            // 65535 throws OverflowException.
            get { return Convert.ToUInt16(dataRow["Connector_ID"]); }
        }

        /// <summary>
        /// 动作全称.
        /// </summary>
        public string Full_Name
        {
            get
            {
                // The byte codes are cast to the enums without any range check, so a code with no
                // named member is still passed on; the text is rebuilt by
                // DXConvert.ToActionFullName on every read.
                return DXConvert.ToActionFullName(
                    (RegistType)Register_Type,
                    (ActionOperationType)Operation_Type,
                    Parameter_Type, Parameter_Value);
            }
        }

        /// <summary>
        /// 寄存器類型.
        /// </summary>
        public byte Register_Type
        {
            get
            {
                // The unboxing cast needs the column value to be a boxed byte; an int, a short or
                // DBNull in this column throws InvalidCastException. The same holds for every
                // (byte) and (int) cast on the row below.
                return (byte)dataRow["Register_Type"];
            }
            set
            {
                // Writes straight into the row, so the change is seen by Action_Byte and do_action
                // on their next call; nothing limits the code beyond the byte range.
                dataRow["Register_Type"] = value;
            }
        }

        /// <summary>
        /// 运算类型.
        /// </summary>
        public byte Operation_Type
        {
            get
            {
                // Masks off bit 7, which belongs to Parameter_Type, leaving a code from 0 to 127;
                // for example a stored 0x83 reads as 3.
                return (byte)((byte)dataRow["Operation_Config"] & 0x7F); ;
            }
            set
            {
                // Keeps only bit 7 of the old byte and ORs the new code over it, so the old
                // operation bits are cleared: writing 5 over 0x83 stores 0x85. A value with bit 7
                // set also turns Parameter_Type on, since nothing masks it here.
                dataRow["Operation_Config"] = (byte)
                    (((byte)dataRow["Operation_Config"] & 0x80) | value);
            }
        }

        /// <summary>
        /// 运算配置.
        /// </summary>
        public byte Operation_Config
        {
            get
            {
                // Raw byte holding the operand-kind flag in bit 7 and the operation code in bits 0
                // to 6; setting it replaces both at once, and reading it gives exactly the second
                // byte of Action_Byte.
                return (byte)dataRow["Operation_Config"];
            }
            set
            {
                dataRow["Operation_Config"] = value;
            }
        }

        /// <summary>
        /// 参数类型（是否是寄存器类型）.
        /// </summary>
        public bool Parameter_Type
        {
            get
            {
                // True when bit 7 is set, meaning do_action treats Parameter_Value's low byte as a
                // register code to read instead of as the operand itself; 0x83 gives true, 0x03
                // gives false.
                return ((byte)dataRow["Operation_Config"] & 0x80) > 0;
            }
            set
            {
                // Setting or clearing only bit 7 leaves the operation code in bits 0 to 6 as it
                // was, so 0x03 becomes 0x83 and back again.
                if (value)
                {
                    // The byte | int expression has type int, so the row receives a boxed int here
                    // rather than a byte; the Operation_Config column's own type decides how it is
                    // stored.
                    dataRow["Operation_Config"] =
                        (byte)dataRow["Operation_Config"] | 0x80;
                }
                else
                {
                    dataRow["Operation_Config"] =
                            (byte)dataRow["Operation_Config"] & 0x7F;
                }
            }
        }

        /// <summary>
        /// 参数值.
        /// </summary>
        public int Parameter_Value
        {
            // Direct unboxing, so the column must hold a boxed int; only the low 16 bits travel in
            // Action_Byte, and when Parameter_Type is set only the low 8 bits pick the source
            // register.
            get { return (int)dataRow["Parameter_Value"]; }
            // Accepts the full int range, yet bits beyond the low 16 are lost when Action_Byte
            // packs it: 0x12345 packs as 0x45, 0x23.
            set { dataRow["Parameter_Value"] = value; }
        }

        /// <summary>
        /// 动作配置.
        /// </summary>
        public byte[] Action_Byte
        {
            get
            {
                // Four bytes in fixed order: register code, Operation_Config, then
                // Parameter_Value's low byte and high byte. Register 7, Operation_Config 0x83 and
                // Parameter_Value 0x1234 give {7, 0x83, 0x34, 0x12}; a Parameter_Value of -1 gives
                // 0xFF, 0xFF. Action_ID and Connector_ID are not included. A new array is built on
                // each read, so changing it does not touch the row.
                return new byte[] {
                ((byte)dataRow["Register_Type"]),
                ((byte)dataRow["Operation_Config"]),
                (byte)(((int)dataRow["Parameter_Value"])&0xff),
                (byte)(((int)dataRow["Parameter_Value"]&0xff00)>>8)
                };
            }
        }

        /// <summary>
        /// Holds the row by reference without copying or validating it; every later read and write
        /// goes to this row.
        /// </summary>
        public Sound_Action(DataRow dr)
        {
            dataRow = dr;
        }


        /// <summary>
        /// 删除动作.
        /// </summary>
        public bool Delete()
        {
            try
            {
                // DataRow.Delete marks the row as deleted, or removes it at once if it was added
                // and never accepted; afterwards reading this object's properties throws, because
                // the row's current values are no longer accessible.
                dataRow.Delete();
                return true;
            }
            catch
            {
                // Any exception from Delete is swallowed and reported only as false, so callers
                // get no detail on why it failed.
                return false;
            }
        }

        /// <summary>
        /// Runs the action once against decoder_register. Passing it by ref means writes reach the
        /// caller's variable even if DXDecoder_Register is a value type. The operand is always read
        /// before the write, so an action whose source and target are the same user parameter works
        /// on the old value: with user parameter 1 holding 6, Parameter_Type set, source and target
        /// both user parameter 1 and operation ADD, the slot ends at 12.
        /// </summary>
        public  void do_action(ref DXDecoder_Register decoder_register)
        {
            int target_value=65535;

            //解析寄存器值
            if (!Parameter_Type)
            {
                // Literal operand: the whole int is used, not just 16 bits, so a row value above
                // 0xFFFF reaches the operation intact even though Action_Byte would truncate it.
                target_value = Parameter_Value;
            }
            else
            {
                // Only the low byte chooses the source, so 0x0105 and 0x0005 read the same
                // register; the high byte is ignored on this path except in the default case.
                switch ((DECODER_REGISTER_TYPE)(Parameter_Value & 0xff))
                {
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_TARGET_R:
                        // Integer division by 256 truncates toward zero, keeping the upper part of
                        // the speed value; 5120 reads as 20 and 255 reads as 0.
                        target_value = decoder_register._decoder_moto_target_speed / 256;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_VALUE_R:
                        target_value = decoder_register._decoder_moto_current_speed / 256;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_DRIVE_ACCELERATION_VALUE_R:
                        // Each speed is divided before subtracting, which can differ from dividing
                        // the difference: target 300 and current 200 give 1 - 0 = 1, while (300 -
                        // 200) / 256 would give 0. A target below the current speed gives a
                        // negative operand, which a boolean target then sees as false.
                        target_value = decoder_register._decoder_moto_target_speed / 256
                                     - decoder_register._decoder_moto_current_speed / 256;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_EMF_LOAD_R:
                        // Same divide-then-subtract rule, using the output speed in place of the
                        // target speed; the result may be negative.
                        target_value = decoder_register._decoder_moto_output_speed / 256
                                     - decoder_register._decoder_moto_current_speed / 256;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_DECODER_ADDRESS_R:
                        // Yields the fixed value 3 regardless of the decoder's state.
                        target_value = 3;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_1_RW:
                        // User parameters 1 to 16 map to _decoder_user_register indexes 0 to 15;
                        // the second switch uses the same mapping for writes, so a read and a
                        // write with the same code touch the same slot.
                        target_value = decoder_register._decoder_user_register[0];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_2_RW:
                        target_value = decoder_register._decoder_user_register[1];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_3_RW:
                        target_value = decoder_register._decoder_user_register[2];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_4_RW:
                        target_value = decoder_register._decoder_user_register[3];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_5_RW:
                        target_value = decoder_register._decoder_user_register[4];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_6_RW:
                        target_value = decoder_register._decoder_user_register[5];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_7_RW:
                        target_value = decoder_register._decoder_user_register[6];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_8_RW:
                        target_value = decoder_register._decoder_user_register[7];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_9_RW:
                        target_value = decoder_register._decoder_user_register[8];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_10_RW:
                        target_value = decoder_register._decoder_user_register[9];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_11_RW:
                        target_value = decoder_register._decoder_user_register[10];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_12_RW:
                        target_value = decoder_register._decoder_user_register[11];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_13_RW:
                        target_value = decoder_register._decoder_user_register[12];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_14_RW:
                        target_value = decoder_register._decoder_user_register[13];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_15_RW:
                        target_value = decoder_register._decoder_user_register[14];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_16_RW:
                        target_value = decoder_register._decoder_user_register[15];
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_X_ACCELERATION_VALUE_R:
                        // The three axis readings and their change values are copied as they are,
                        // with no scaling, unlike the speed cases.
                        target_value = decoder_register._decoder_lis_3D_x;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Y_ACCELERATION_VALUE_R:
                        target_value = decoder_register._decoder_lis_3D_y;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Z_ACCELERATION_VALUE_R:
                        target_value = decoder_register._decoder_lis_3D_z;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_X_ACCELERATION_CHANGE_R:
                        target_value = decoder_register._decoder_lis_3D_x_change;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Y_ACCELERATION_CHANGE_R:
                        target_value = decoder_register._decoder_lis_3D_y_change;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_3D_Z_ACCELERATION_CHANGE_R:
                        target_value = decoder_register._decoder_lis_3D_z_change;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_RNG_R:
                        // Reads the current random register; nothing in this method advances it,
                        // so two actions run against the same state see the same value.
                        target_value = decoder_register._decoder_rng_register;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_1_R:
                        // The 32 CV source codes map onto fixed decoder fields in three runs, 115
                        // to 122, 234 to 241 and 300 to 315, so CV code 9 reads _decoder_cv_234,
                        // not a field numbered from 9.
                        target_value = decoder_register._decoder_cv_115;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_2_R:
                        target_value = decoder_register._decoder_cv_116;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_3_R:
                        target_value = decoder_register._decoder_cv_117;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_4_R:
                        target_value = decoder_register._decoder_cv_118;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_5_R:
                        target_value = decoder_register._decoder_cv_119;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_6_R:
                        target_value = decoder_register._decoder_cv_120;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_7_R:
                        target_value = decoder_register._decoder_cv_121;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_8_R:
                        target_value = decoder_register._decoder_cv_122;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_9_R:
                        target_value = decoder_register._decoder_cv_234;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_10_R:
                        target_value = decoder_register._decoder_cv_235;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_11_R:
                        target_value = decoder_register._decoder_cv_236;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_12_R:
                        target_value = decoder_register._decoder_cv_237;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_13_R:
                        target_value = decoder_register._decoder_cv_238;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_14_R:
                        target_value = decoder_register._decoder_cv_239;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_15_R:
                        target_value = decoder_register._decoder_cv_240;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_16_R:
                        target_value = decoder_register._decoder_cv_241;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_17_R:
                        target_value = decoder_register._decoder_cv_300;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_18_R:
                        target_value = decoder_register._decoder_cv_301;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_19_R:
                        target_value = decoder_register._decoder_cv_302;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_20_R:
                        target_value = decoder_register._decoder_cv_303;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_21_R:
                        target_value = decoder_register._decoder_cv_304;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_22_R:
                        target_value = decoder_register._decoder_cv_305;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_23_R:
                        target_value = decoder_register._decoder_cv_306;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_24_R:
                        target_value = decoder_register._decoder_cv_307;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_25_R:
                        target_value = decoder_register._decoder_cv_308;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_26_R:
                        target_value = decoder_register._decoder_cv_309;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_27_R:
                        target_value = decoder_register._decoder_cv_310;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_28_R:
                        target_value = decoder_register._decoder_cv_311;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_29_R:
                        target_value = decoder_register._decoder_cv_312;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_30_R:
                        target_value = decoder_register._decoder_cv_313;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_31_R:
                        target_value = decoder_register._decoder_cv_314;
                        break;
                    case DECODER_REGISTER_TYPE.REGISTER_TYPE_CV_32_R:
                        target_value = decoder_register._decoder_cv_315;
                        break;
                    default:
                        // Any other low-byte code, including codes handled only as targets such as
                        // the speed limit and event codes, falls back to the whole literal
                        // Parameter_Value, high byte included; 0x0105 with no matching case yields
                        // 261 rather than an error.
                        target_value = Parameter_Value;
                        break;
                }
            }

            //执行动作
            switch ((DECODER_REGISTER_TYPE)Register_Type)
            {
                // Only writable codes are handled as targets; any other Register_Type, including
                // every read-only source code, makes the action do nothing. Boolean targets see
                // target_value > 0, so 0 and negatives mean false and any positive value means
                // true.
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_MAX_RW:
                    do_operator_bool(ref decoder_register._decoder_is_speed_max_limit, target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_MAX_VALUE_RW:
                    // The integer limit takes the full operand; no range is enforced here, so ADD
                    // or MULT can move it to any int value.
                    do_operator_int(ref decoder_register._decoder_speed_max_limit_value, target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_HOLD_RW:
                    do_operator_bool(ref decoder_register._decoder_is_speed_limit, target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_SPEED_HOLD_VALUE_RW:
                    do_operator_int(ref decoder_register._decoder_speed_limit_value, target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_1_RW:
                    // A ref to the array element lets do_operator_int update the slot in place;
                    // the array needs at least 16 elements, or the index throws
                    // IndexOutOfRangeException.
                    do_operator_int(ref decoder_register._decoder_user_register[0], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_2_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[1], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_3_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[2], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_4_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[3], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_5_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[4], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_6_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[5], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_7_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[6], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_8_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[7], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_9_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[8], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_10_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[9], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_11_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[10], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_12_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[11], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_13_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[12], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_14_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[13], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_15_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[14], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_USER_PARAMETERS_16_RW:
                    do_operator_int(ref decoder_register._decoder_user_register[15], target_value);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_1_RW:
                    // Event flags 1 to 32 map to _decoder_event indexes 0 to 31 and follow the
                    // boolean operator rules; with operation EQUAL an operand of 2 sets the event
                    // and -1 clears it.
                    do_operator_bool(ref decoder_register._decoder_event[0], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_2_RW:
                    do_operator_bool(ref decoder_register._decoder_event[1], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_3_RW:
                    do_operator_bool(ref decoder_register._decoder_event[2], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_4_RW:
                    do_operator_bool(ref decoder_register._decoder_event[3], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_5_RW:
                    do_operator_bool(ref decoder_register._decoder_event[4], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_6_RW:
                    do_operator_bool(ref decoder_register._decoder_event[5], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_7_RW:
                    do_operator_bool(ref decoder_register._decoder_event[6], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_8_RW:
                    do_operator_bool(ref decoder_register._decoder_event[7], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_9_RW:
                    do_operator_bool(ref decoder_register._decoder_event[8], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_10_RW:
                    do_operator_bool(ref decoder_register._decoder_event[9], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_11_RW:
                    do_operator_bool(ref decoder_register._decoder_event[10], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_12_RW:
                    do_operator_bool(ref decoder_register._decoder_event[11], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_13_RW:
                    do_operator_bool(ref decoder_register._decoder_event[12], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_14_RW:
                    do_operator_bool(ref decoder_register._decoder_event[13], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_15_RW:
                    do_operator_bool(ref decoder_register._decoder_event[14], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_16_RW:
                    do_operator_bool(ref decoder_register._decoder_event[15], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_17_RW:
                    do_operator_bool(ref decoder_register._decoder_event[16], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_18_RW:
                    do_operator_bool(ref decoder_register._decoder_event[17], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_19_RW:
                    do_operator_bool(ref decoder_register._decoder_event[18], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_20_RW:
                    do_operator_bool(ref decoder_register._decoder_event[19], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_21_RW:
                    do_operator_bool(ref decoder_register._decoder_event[20], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_22_RW:
                    do_operator_bool(ref decoder_register._decoder_event[21], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_23_RW:
                    do_operator_bool(ref decoder_register._decoder_event[22], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_24_RW:
                    do_operator_bool(ref decoder_register._decoder_event[23], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_25_RW:
                    do_operator_bool(ref decoder_register._decoder_event[24], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_26_RW:
                    do_operator_bool(ref decoder_register._decoder_event[25], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_27_RW:
                    do_operator_bool(ref decoder_register._decoder_event[26], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_28_RW:
                    do_operator_bool(ref decoder_register._decoder_event[27], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_29_RW:
                    do_operator_bool(ref decoder_register._decoder_event[28], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_30_RW:
                    do_operator_bool(ref decoder_register._decoder_event[29], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_31_RW:
                    do_operator_bool(ref decoder_register._decoder_event[30], target_value > 0);
                    break;
                case DECODER_REGISTER_TYPE.REGISTER_TYPE_EVENT_32_RW:
                    do_operator_bool(ref decoder_register._decoder_event[31], target_value > 0);
                    break;
            }
        }

        /// <summary>
        /// Applies the operation selected by Operation_Type to result, using value as the
        /// right-hand operand, and writes back through the ref. Unless the project turns on
        /// overflow checking, ADD or MULT beyond the int range wraps around rather than throwing.
        /// </summary>
        private void do_operator_int(ref int result, int value)
        {
            // Operation_Type is already limited to 7 bits, so this mask leaves the value
            // unchanged. The integer path handles assign, add, subtract, multiply, divide, modulo
            // and the bit operations AND, OR, XOR and NOR. Codes not listed here leave result as
            // it was.
            switch ((DECODER_OPERATOR_TYPE)(Operation_Type & 0xff))
            {
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_EQUAL:
                    // EQUAL is plain assignment and ignores the old value.
                    result = value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_ADD:
                    result = result + value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_LESS:
                    // Subtracts value from result: 10 and 3 give 7.
                    result = result - value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_MULT:
                    result = result * value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_DIV:
                    // A zero divisor leaves result unchanged instead of throwing
                    // DivideByZeroException; division truncates toward zero, so -7 / 2 gives -3.
                    if (value != 0)
                        result = result / value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_MOD:
                    // Same zero guard; the remainder takes the sign of result, so -7 % 2 gives -1
                    // and 7 % -2 gives 1.
                    if (value != 0)
                        result = result % value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_AND:
                    // Bitwise on all 32 bits: 6 & 3 gives 2, and in the next cases 6 | 3 gives 7
                    // and 6 ^ 3 gives 5.
                    result = result & value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_OR:
                    result = result | value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_XOR:
                    result = result ^ value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_NOR:
                    // NOR inverts every bit of the OR, so small positive inputs turn negative: 5
                    // and 3 give ~7, which is -8.
                    result = ~(result | value);
                    break;
            }
        }

        /// <summary>
        /// Boolean counterpart used for flag targets; only EQUAL, AND, OR and XOR change result, so
        /// an arithmetic code such as ADD on a flag target leaves it as it was.
        /// </summary>
        private void do_operator_bool(ref bool result, bool value)
        {
            // Same mask as in do_operator_int, with no effect on the 7-bit code.
            switch ((DECODER_OPERATOR_TYPE)(Operation_Type & 0xff))
            {
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_EQUAL:
                    result = value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_AND:
                    // The non-short-circuit & and | on bools give logical AND and OR; XOR flips
                    // the flag whenever value is true, so XOR with a positive operand toggles an
                    // event each time the action runs.
                    result = result & value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_OR:
                    result = result | value;
                    break;
                case DECODER_OPERATOR_TYPE.OPERATOR_TYPE_XOR:
                    result = result ^ value;
                    break;
            }

        }
    }
}
