/*
 * Holds bit masks for the result words the test board reports for DC, DCC, programming and sound
 * tests. TestResult turns one result packet into readable fields using those masks. LoadData packs
 * four bytes of the packet into one int. Each flag field is then set by testing one mask against
 * that int.
 */
namespace LanrotixProgrammer
{
	public class TESTBOARD_CONST
	{
		/// <summary>
		/// Single-bit masks are powers of two. VOLTAGE (12, bits 2–3) and AMP (48, bits 4–5) are
		/// two-bit fields rather than flags. Bits 6 and 7 have no mask.
		/// </summary>
		public static int DC_RESULT_SHORT = 1;
		public static int DC_RESULT_CHECK = 2;
		public static int DC_RESULT_VOLTAGE = 12;
		public static int DC_RESULT_AMP = 48;
		public static int DC_RESULT_FL = 256;
		public static int DC_RESULT_RL = 512;
		public static int DC_RESULT_F1 = 1024;
		public static int DC_RESULT_F2 = 2048;
		public static int DC_RESULT_F3 = 4096;
		public static int DC_RESULT_F4 = 8192;
		public static int DC_RESULT_F5 = 16384;
		public static int DC_RESULT_F6 = 32768;
		public static int DC_RESULT_MOTOR_RUNNING = 65536;
		public static int DC_RESULT_MOTOR_FORWARD = 131072;
		public static int DC_RESULT_MOTOR_REVERSE = 262144;
		public static int DC_RESULT_MOTOR_F_SPEED = 524288;
		public static int DC_RESULT_MOTOR_R_SPEED = 1048576;
		/// <summary>
		/// The DCC masks up to MOTOR_R_SPEED equal the DC ones, so either set decodes the low bits.
		/// The DCC-only flags sit at bits 24–28.
		/// </summary>
		public static int DCC_RESULT_SHORT = 1;
		public static int DCC_RESULT_CHECK = 2;
		public static int DCC_RESULT_VOLTAGE = 12;
		public static int DCC_RESULT_AMP = 48;
		public static int DCC_RESULT_FL = 256;
		public static int DCC_RESULT_RL = 512;
		public static int DCC_RESULT_F1 = 1024;
		public static int DCC_RESULT_F2 = 2048;
		public static int DCC_RESULT_F3 = 4096;
		public static int DCC_RESULT_F4 = 8192;
		public static int DCC_RESULT_F5 = 16384;
		public static int DCC_RESULT_F6 = 32768;
		public static int DCC_RESULT_MOTOR_RUNNING = 65536;
		public static int DCC_RESULT_MOTOR_FORWARD = 131072;
		public static int DCC_RESULT_MOTOR_REVERSE = 262144;
		public static int DCC_RESULT_MOTOR_F_SPEED = 524288;
		public static int DCC_RESULT_MOTOR_R_SPEED = 1048576;
		public static int DCC_RESULT_SHORT_IN_MOTOR = 16777216;
		public static int DCC_RESULT_SHORT_IN_LIGHT = 33554432;
		public static int DCC_RESULT_CV_READ = 67108864;
		public static int DCC_RESULT_CV_WRITE = 134217728;
		public static int DCC_RESULT_RAILCOM = 268435456;
		
		/// <summary>
		/// PROGRAM_RESULT is SHORT|SUCCESS (1|2). SOUND_RESULT (1023) covers bits 0–9, which
		/// includes bit 6 (64), although no sound flag is defined there.
		/// </summary>
		public static int PROGRAM_RESULT = 3;
		public static int PROGRAM_RESULT_SHORT = 1;
		public static int PROGRAM_RESULT_SUCCESS = 2;
		public static int SOUND_RESULT = 1023;
		public static int SOUND_RESULT_SHORT = 1;
		public static int SOUND_RESULT_CHECK = 2;
		public static int SOUND_RESULT_CHIPTYPE = 4;
		public static int SOUND_RESULT_RESET = 8;
		public static int SOUND_RESULT_HARDWARE = 16;
		public static int SOUND_RESULT_SOFTWARE = 32;
		public static int SOUND_RESULT_SOUNDTABLE = 128;
		public static int SOUND_RESULT_SOUNDDATA = 256;
		public static int SOUND_RESULT_CV = 512;
		/// <summary>
		/// Returns the code unchanged.
		/// </summary>
		public static int GetErrorCode(int code)
        {
			return code;
        }
	}


	public class TestResult
	{
		public bool IsShort;
		public bool IsCheck;
		public double VoltageIn;
		public double VoltageOut;
		public double CurrentAmp;
		public bool CheckFL;
		public bool CheckRL;
		public bool CheckF1;
		public bool CheckF2;
		public bool CheckF3;
		public bool CheckF4;
		public bool CheckF5;
		public bool CheckF6;
		public bool MotorRun;
		public bool MotorForward;
		public bool MotorReverse;
		public int MotorSpeed;
		/// <summary>
		/// A value of -1 means no RailCom value was reported. LoadData sets it back to -1 whenever
		/// the RailCom bit is clear.
		/// </summary>
		public int RailComValue = -1;
		/// <summary>
		/// The packet must hold at least 14 bytes, because index 13 is read. A shorter array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public void LoadData(byte[] data)
        {
            // 测试结果报文: Data[5]~Data[8] 为结果位(高字节在前, 位定义同 TESTBOARD_CONST),
            // Data[9]/Data[10] 输入/输出电压(0.1V), Data[11] 电流, Data[12] 电机速度, Data[13] Railcom值
            int bits = (data[5] << 24) | (data[6] << 16) | (data[7] << 8) | data[8];
            // For example, bytes 00 01 05 01 give 0x00010501. That decodes as 65536 (motor
            // running) + 1024 (F1) + 256 (FL) + 1 (short).
            IsShort = (bits & TESTBOARD_CONST.DC_RESULT_SHORT) != 0;
            IsCheck = (bits & TESTBOARD_CONST.DC_RESULT_CHECK) != 0;
            VoltageIn = EvneVia.Formula.DataToVoltageV2(data[9]);
            VoltageOut = EvneVia.Formula.DataToVoltageV2(data[10]);
            // CurrentAmp and MotorSpeed hold the raw byte values 0–255, with no scaling applied.
            CurrentAmp = data[11];
            CheckFL = (bits & TESTBOARD_CONST.DC_RESULT_FL) != 0;
            CheckRL = (bits & TESTBOARD_CONST.DC_RESULT_RL) != 0;
            CheckF1 = (bits & TESTBOARD_CONST.DC_RESULT_F1) != 0;
            CheckF2 = (bits & TESTBOARD_CONST.DC_RESULT_F2) != 0;
            CheckF3 = (bits & TESTBOARD_CONST.DC_RESULT_F3) != 0;
            CheckF4 = (bits & TESTBOARD_CONST.DC_RESULT_F4) != 0;
            CheckF5 = (bits & TESTBOARD_CONST.DC_RESULT_F5) != 0;
            CheckF6 = (bits & TESTBOARD_CONST.DC_RESULT_F6) != 0;
            // The VOLTAGE, AMP and motor speed-direction bits are not decoded into fields.
            MotorRun = (bits & TESTBOARD_CONST.DC_RESULT_MOTOR_RUNNING) != 0;
            MotorForward = (bits & TESTBOARD_CONST.DC_RESULT_MOTOR_FORWARD) != 0;
            MotorReverse = (bits & TESTBOARD_CONST.DC_RESULT_MOTOR_REVERSE) != 0;
            MotorSpeed = data[12];
            // The mask 2^28 is bit 4 of data[5], so data[5] = 0x10 sets RailComValue to data[13].
            RailComValue = (bits & TESTBOARD_CONST.DCC_RESULT_RAILCOM) != 0 ? data[13] : -1;
        }
	}
}
