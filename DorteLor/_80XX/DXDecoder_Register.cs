/*
 * Models a decoder's motor speed and direction state. The speed setter and speed_table turn a
 * speed step into a scaled motor value using CV2 as the minimum, CV6 as the middle and CV5 as the
 * maximum. task() ramps an internal output step toward the requested step, one unit at a time.
 * task() must be called repeatedly, because acceleration, deceleration, the wait before reversing
 * and the user timers all advance by one call at a time. A requested direction change is held back
 * until the output step has ramped to zero and a dead-band count has run out.
 */
using System;
using System.Windows;
using System.Resources;

namespace DorteLor._80XX
{
    public class DXDecoder_Register
    {
        //***** decoder function register *****//
        public Decoder_Direction _decoder_moto_current_dir = Decoder_Direction.FORWARD; //current motor direction
        /// <summary>
        /// task() copies this into _decoder_moto_current_dir only once speed_out is zero and the
        /// dead band has run out; a speed step of 1 copies it at once.
        /// </summary>
        public Decoder_Direction _decoder_moto_target_dir = Decoder_Direction.FORWARD; //target motor
        /// <summary>
        /// Write-only: stores the raw step in _decoder_speed for task() to ramp toward and sets
        /// only the target value, leaving the current speed to task() except in the stop case
        /// below.
        /// </summary>
        public int set_decoder_speed
        {
            set
            {
                _decoder_speed = value;
                // Steps 0 and 1 both give a target of zero; only step 1 also zeroes the ramp and
                // current speed and applies the pending direction at once, while step 0 lets
                // task() ramp down.
                if (value < 2)
                {
                    _decoder_moto_target_speed = 0;
                    if (value == 1)
                    {
                        _decoder_moto_current_speed = 0;
                        speed_out = 0;
                        _decoder_moto_current_dir = _decoder_moto_target_dir;
                    }
                }
                else
                {
                    float conv;
                    // Spreads the step over a 0 to 0xFFFF style range: step 2 gives 0, step 66
                    // gives 64 << 9 = 0x8000 (the split point of the two-segment curve), and step
                    // 128 gives 126 << 9 = 64512.
                    int SPD_STEP = ((value - 2) << 9);
                    if (_decoder_is_speed_limit)
                    {
                        // The limit is shifted into the same high-byte scale as CV5 and CV6 and
                        // replaces the curve entirely, so the return skips the rest of the
                        // mapping.
                        _decoder_moto_target_speed = (_decoder_speed_limit_value << 8);
                        return;
                    }	//SPD_LIMIT 
                    // A CV6 above 1 selects a two-segment curve through the middle point;
                    // otherwise a single line from CV2 to CV5 is used.
                    if (_decoder_cv_6 > 1)
                    {
                        if (SPD_STEP < 0x8000)
                        {
                            if (SPD_STEP > 0)
                            {
                                // Lower segment interpolates from CV2 up to CV6 << 8. With CV2 = 0
                                // and CV6 = 128, step 34 gives SPD_STEP 16384, half of 0x8000, so
                                // the target is 32768 × 0.5 = 16384.
                                conv = (_decoder_cv_6 << 8) - _decoder_cv_2;
                                conv *= (SPD_STEP / (float)(0x8000));
                                _decoder_moto_target_speed = Convert.ToInt32(conv) + _decoder_cv_2;
                            }
                            else
                            {
                                _decoder_moto_target_speed = _decoder_cv_2;
                            }
                        }
                        else
                        {
                            // Upper segment interpolates from CV6 << 8 to CV5 << 8. With CV6 = 128
                            // and CV5 = 255, step 98 gives SPD_STEP 49152 and a fraction of 0.5,
                            // so the target is 32768 + 32512 × 0.5 = 49024.
                            conv = (_decoder_cv_5 << 8) - (_decoder_cv_6 << 8);
                            conv *= ((SPD_STEP - (0x8000)) / (float)(0x8000));
                            _decoder_moto_target_speed = Convert.ToInt32(conv + (_decoder_cv_6 << 8));
                        }
                    }
                    else
                    {
                        // Single line over the whole range. With CV2 = 0 and CV5 = 255, step 66
                        // gives 65280 × 32768 / 65535 ≈ 32640.5, which Convert.ToInt32 rounds to
                        // the nearest integer, 32640.
                        conv = (_decoder_cv_5 << 8) - _decoder_cv_2;
                        conv *= SPD_STEP / (float)(0xFFFF);
                        // A product that is not positive falls back to CV2 as the floor. This
                        // happens at step 2, or when CV5 << 8 is not above CV2.
                        if (conv > 0)
                        {
                            _decoder_moto_target_speed = Convert.ToInt32(conv + _decoder_cv_2);
                        }
                        else
                        {
                            _decoder_moto_target_speed = _decoder_cv_2;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Only records the wanted direction; task() decides when it takes effect.
        /// </summary>
        public Decoder_Direction set_decoder_direction
        {
            set
            {
                _decoder_moto_target_dir = value;
            }
        }
        /// <summary>
        /// Uses the same curve as the speed setter but returns the value instead of storing it, so
        /// task() can map both the requested step and the ramped step; steps below 2 give 0.
        /// </summary>
        private int speed_table(ref int speed)
        {
            if (speed < 2)
            {
                return 0;
            }

            float conv;
            int SPD_STEP = ((speed - 2) << 9);
            if (_decoder_is_speed_limit)
            {
                // With the speed limit on, the caller's variable is overwritten with half the
                // limit OR'd with bit 0x80 of the old step. For example, limit 40 and step 0x85
                // give 0x14 | 0x80 = 0x94, so calls from task() change speed_out or
                // _decoder_speed.
                speed = ((_decoder_speed_limit_value >> 1) | (speed & 0x80));
                return (_decoder_speed_limit_value << 8);
            }	//SPD_LIMIT 
            if (_decoder_cv_6 > 1)
            {
                if (SPD_STEP < 0x8000)
                {
                    if (SPD_STEP > 0)
                    {
                        conv = (_decoder_cv_6 << 8) - _decoder_cv_2;
                        conv *= (SPD_STEP / (float)(0x8000));
                        return (Convert.ToInt32(conv + _decoder_cv_2));
                    }
                    else
                    {
                        return _decoder_cv_2;
                    }
                }
                else
                {
                    conv = (_decoder_cv_5 << 8) - (_decoder_cv_6 << 8);
                    conv *= ((SPD_STEP - (0x8000)) / (float)(0x8000));
                    return (Convert.ToInt32(conv + (_decoder_cv_6 << 8)));
                }
            }
            else
            {
                conv = (_decoder_cv_5 << 8) - _decoder_cv_2;
                conv *= SPD_STEP / (float)(0xFFFF);
                if (conv > 0)
                {
                    return (Convert.ToInt32(conv + _decoder_cv_2));
                }
                else
                {
                    return _decoder_cv_2;
                }
            }
        }
        public int[] _decoder_user_register = new int[16]; //user define register 
        /// <summary>
        /// task() increments index 0 on every call, and indices 1, 2 and 3 on every 10th, 100th and
        /// 1000th call.
        /// </summary>
        public int[] _decoder_user_timer = new int[4]; //0:100ms 1.1sec 2.10sec 3.100sec 
        public bool _decoder_function_all;
        public bool _decoder_is_analog;
        public bool _decoder_is_speed_max_limit;
        public bool _decoder_is_speed_limit;
        public int _decoder_moto_target_speed;  //target speed
        public int _decoder_moto_current_speed; //current speed without timer
        public int _decoder_moto_output_speed;  //PWM output
        public int _decoder_speed_max_limit_value; //MAXMUM SPEED LIMIT
        public int _decoder_speed_limit_value;  //SPD_LIMIT
        public bool[] _decoder_event = new bool[32]; //event register
        public bool[] _decoder_aux_input = new bool[16]; //aux input register
        /// <summary>
        /// Raw step last given to set_decoder_speed; task() ramps speed_out toward it.
        /// </summary>
        private int _decoder_speed;
        public int _decoder_lis_3D_x;    //3D ACCELERATION SENSOR
        public int _decoder_lis_3D_y;    //3D ACCELERATION SENSOR
        public int _decoder_lis_3D_z;     //3D ACCELERATION SENSOR
        public int _decoder_lis_3D_x_change;    //3D ACCELERATION SENSOR
        public int _decoder_lis_3D_y_change;    //3D ACCELERATION SENSOR
        public int _decoder_lis_3D_z_change;    //3D ACCELERATION SENSOR
        public int _decoder_rng_register;      //RANDOM REGISTER

        //*****	CV REGISTER *****//
        public byte _decoder_cv_2;  //MIN SPEED
        public byte _decoder_cv_3;  //INERTIAL ACCELERATION STEP		X= VALUE X 0.896 sec
        public byte _decoder_cv_4;  //INERTIAL DECELERATION STEP		X= VALUE X 0.896 sec
        public byte _decoder_cv_5;  //MAX SPEED
        public byte _decoder_cv_6;  //MIDDLE SPEED
        public byte _decoder_cv_21; //FUNCTION FORWARD CONTROL
        public byte _decoder_cv_22; //FUNCTION BACKWARD CONTROL
        public byte _decoder_cv_23; //ACCELERATION 0.5/SEC
        public byte _decoder_cv_24; //DECELERATION 0.5/SEC
        public byte _decoder_cv_29; //FUNCTION SPEED CONTROL
        public byte _decoder_cv_115;    //EXTEND FUNCTION CONTROL
        public byte _decoder_cv_116;      /*----------CHANEL 3 [ 0-127 CH 128-255 BACKWARD]_---------------*/
        public byte _decoder_cv_117;    //IDLE VOLUME
        public byte _decoder_cv_118;    /*----------CHANEL 4 [ 0-127 CH 128-255 BACKWARD]*/
        public byte _decoder_cv_119;    //START VOLUME
        public byte _decoder_cv_120;     /*----------CHANEL 5 [ 0-127 CH 128-255 BACKWARD]*/
        public byte _decoder_cv_121;    //RUNNING VOLUME
        public byte _decoder_cv_122;     /*----------CHANEL 6 [ 0-127 CH 128-255 BACKWARD]*/
        public byte _decoder_cv_234;    //OPERATE FUNCTION CONTROL
        public byte _decoder_cv_235;    //OUTPUT FUNCTION MIN. ON VALUE
        public byte _decoder_cv_236;    //OUTPUT FUNCTION ON DELAY TIME
        public byte _decoder_cv_237;    //OUTPUT FUNCTION VALUE CONTROL MULTIPLEX
        public byte _decoder_cv_238;    //OUTPUT FUNCTION ON OFF TIME
        public byte _decoder_cv_239;    //OUTPUT FUNCTION TIME CONTROL MULTIPLEX
        public byte _decoder_cv_240;    //OUTPUT FUNCTION TIME CONTROL MULTIPLEX
        public byte _decoder_cv_241;    //OUTPUT FUNCTION CONTROL
        public byte _decoder_cv_300;    //LIS3DH OPTION
        public byte _decoder_cv_301;    //ACCELERATION MAX LIMIT
        public byte _decoder_cv_302;    //ACCELERATION MIN LIMIT
        public byte _decoder_cv_303;    //TRY ON Y SENSOR SENSITIVITY
        public byte _decoder_cv_304;    //TRY ON X SENSOR SENSITIVITY
        public byte _decoder_cv_305;    //TRY ON Z SENSOR SENSITIVITY
        public byte _decoder_cv_306;    //RNG
        public byte _decoder_cv_307;    //RNG
        public byte _decoder_cv_308;    //CS INTERVAL
        public byte _decoder_cv_309;    //CS TIME OUT [x 10 MIN]
        public byte _decoder_cv_310;    //FAN FREQ.
        public byte _decoder_cv_311;    //CMP VALUE / TCP IP BROADCAST PORT (LOW BYTE)
        public byte _decoder_cv_312;    //TCP IP BROADCAST PORT (HIGH BYTE)
        public byte _decoder_cv_313;    //CMP ACCEL.
        public byte _decoder_cv_314;    //CMP DEACCEL.
        public byte _decoder_cv_315;    //TRACK SPEED LIMIT

        /// <summary>
        /// Ramped step that task() moves one unit at a time toward _decoder_speed; it feeds
        /// _decoder_moto_current_speed.
        /// </summary>
        int speed_out = 0;
        /// <summary>
        /// Number of further task() calls to wait at standstill before a reversal is applied; it is
        /// reloaded to 100 on every call made while still moving during a reversal.
        /// </summary>
        int speed_dead_band = 0;

        /// <summary>
        /// Call counter shared by acceleration and deceleration; a ramp step happens only once it
        /// passes 7 × the summed rate CVs, and then it resets.
        /// </summary>
        int speed_3_4_count = 0;

        /// <summary>
        /// Advances one tick. It updates the user timers and the random register, then either runs
        /// the stop-before-reverse sequence or ramps toward the requested step, and finally
        /// recomputes the target and current speeds through speed_table.
        /// </summary>
        public void task()
        {
            _decoder_user_timer[0]++; //1~10 ms
            // The three slower counters all derive from index 0, so index 1 rises on calls 10, 20
            // and so on, index 2 on 100, 200 and so on, and index 3 on 1000, 2000 and so on.
            if (_decoder_user_timer[0] % 10 == 0)
            {
                _decoder_user_timer[1]++; //10~100 ms
            }
            if (_decoder_user_timer[0] % 100 == 0)
            {
                _decoder_user_timer[2]++; //100~1000 ms
            }
            if (_decoder_user_timer[0] % 1000 == 0)
            {
                _decoder_user_timer[3]++; //1000~10000 ms
            }
            Random random = new Random();
            _decoder_rng_register = random.Next();
            int acc_dec_index;
            // Reversal path: the motor is first ramped to step 0 with the deceleration CVs, and
            // only then is the direction switched.
            if (_decoder_moto_target_dir != _decoder_moto_current_dir)
            {
                if (speed_out == 0)
                {
                    // When speed_out reaches 0, the band still holds 100 from the last moving
                    // call, so 100 calls count it down and the 101st call applies the new
                    // direction.
                    if (speed_dead_band > 0)
                    {
                        speed_dead_band--;
                    }
                    else
                    {
                        _decoder_moto_current_dir = _decoder_moto_target_dir;
                    }
                }
                else
                {
                    speed_dead_band = 100;
                    // Deceleration rate is CV4 + CV24; a sum of 0 drops the step to 0 at once.
                    acc_dec_index = (_decoder_cv_4 + _decoder_cv_24);
                    if (acc_dec_index == 0)
                    {
                        speed_out = 0;
                    }
                    else if (speed_3_4_count > 7 * acc_dec_index)
                    {
                        // With a sum of 1 the threshold is 7, so the counter climbs 0 to 8 over
                        // eight calls and the ninth call steps here; each step takes 7 × sum + 2
                        // calls.
                        speed_out--;
                        speed_3_4_count = 0;
                    }
                    else
                    {
                        speed_3_4_count++;
                    }
                }
                // While reversing, the target is forced to 0 and the current speed follows the
                // decaying speed_out. With the maximum limit on, the table value is scaled by
                // limit / 255; for example, limit 128 turns 32640 into 16384.
                if (_decoder_is_speed_max_limit)
                {
                    _decoder_moto_target_speed = 0;
                    _decoder_moto_current_speed = Convert.ToInt32((_decoder_speed_max_limit_value / (float)255) * speed_table(ref speed_out));
                }
                else
                {
                    _decoder_moto_target_speed = 0;
                    _decoder_moto_current_speed = speed_table(ref speed_out);
                }
            }
            else
            {
                // Same direction: ramps speed_out up with CV3 + CV23 or down with CV4 + CV24,
                // using the same counter and step spacing as the reversal path. Equal steps leave
                // both speed_out and the counter unchanged.
                if (_decoder_speed > speed_out)
                {
                    acc_dec_index = (_decoder_cv_3 + _decoder_cv_23);
                    if (acc_dec_index == 0)
                    {
                        speed_out = _decoder_speed;
                    }
                    else if (speed_3_4_count > 7 * acc_dec_index && _decoder_speed != speed_out)
                    {
                        speed_out++;
                        speed_3_4_count = 0;
                    }
                    else
                    {
                        speed_3_4_count++;
                    }
                }
                else if (_decoder_speed < speed_out)
                {
                    acc_dec_index = (_decoder_cv_4 + _decoder_cv_24);
                    if (acc_dec_index == 0)
                    {
                        speed_out = _decoder_speed;
                    }
                    else if (speed_3_4_count > 7 * acc_dec_index && _decoder_speed != speed_out)
                    {
                        speed_out--;
                        speed_3_4_count = 0;
                    }
                    else
                    {
                        speed_3_4_count++;
                    }
                }
                // Target and current speed are recomputed on every call from the step values,
                // replacing whatever the setter stored in the target; under the speed limit these
                // speed_table calls also rewrite _decoder_speed and speed_out.
                if (_decoder_is_speed_max_limit)
                {
                    _decoder_moto_target_speed = Convert.ToInt32((_decoder_speed_max_limit_value / (float)255) * speed_table(ref _decoder_speed));
                    _decoder_moto_current_speed = Convert.ToInt32((_decoder_speed_max_limit_value / (float)255) * speed_table(ref speed_out));
                }
                else
                {
                    _decoder_moto_target_speed = speed_table(ref _decoder_speed);
                    _decoder_moto_current_speed = speed_table(ref speed_out);
                }
            }
        }
    }
}
