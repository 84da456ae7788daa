/*
 * Declares the event signatures and shared code sets for a decoder programmer and its test board.
 * ProgramEvent values mark the steps of a check or write run. ProgramMessage names the texts the
 * programming window shows. TestEventType picks which test runs.
 */
using EvneVia;

namespace LanrotixProgrammer
{
	public delegate void GaltalixNetProgramPacketEventHandler(object sender, GaltalixNetProgramPacketEventArgs e);
	public delegate void DaltaTiaTestEventHandler(object sender, DaltaTiaTestEventArgs e);
	/// <summary>
	/// Unlike the other handlers, this one carries only the sender, so a status change passes no
	/// data.
	/// </summary>
	public delegate void GaltalixNetProgramStatusEventHandler(object sender);
	public delegate void GaltalixNetProgramEventHandler(object sender, GaltalixNetProgramEventArgs e);
	public delegate void GaltalixNetSoundProjectEventHandler(object sender, GaltalixNetSoundProjectEventArgs e);

	/// <summary>
	/// Values follow declaration order, with aliases sharing numbers: LOAD_MODULE is 0,
	/// CHECK_FINISH_SUCCESS is 8 and CHECK_FINISH_FAILED is 9.
	/// </summary>
	public enum ProgramEvent
	{
		LOAD_MODULE, CHECK_MODULE, CHECK_HARDWARE, CHECK_SOFTWARE, CHECK_FILE_SIZE,
		CHECK_PROCESS, CHECK_MESSAGE,
		CHECK_ERROR, CHECK_FINISH_SUCCESS, CHECK_FINISH_FAILED,
		// 编程器的两个结束值
		WRITE_SUCCESS = CHECK_FINISH_SUCCESS, WRITE_ERROR = CHECK_FINISH_FAILED,
		/// <summary>
		/// The four end aliases reuse 8 and 9, so a switch cannot list both CHECK_FINISH_SUCCESS
		/// and WRITE_SUCCESS as separate cases. Converting 8 back to a name may return any of its
		/// aliases.
		/// </summary>
		FLASH_SUCCESS = CHECK_FINISH_SUCCESS, FLASH_FAIL = CHECK_FINISH_FAILED,
		// 编程窗口记录的阶段：前四个在日志中显示 message，WRITE_FLASH 即进度（CHECK_PROCESS）
		TRANSFORAMT_HEADER_DATA, WRITE_PRODUCT_CONFIRM, ERASE_CHIP, WRITE_BOOT,
		/// <summary>
		/// The preceding members continue from 9, so TRANSFORAMT_HEADER_DATA is 10 through
		/// WRITE_BOOT at 13. WRITE_FLASH then takes 5, the same value as CHECK_PROCESS.
		/// </summary>
		WRITE_FLASH = CHECK_PROCESS
	}

	/// <summary>
	/// 编程窗口显示的消息（窗口以其文字为资源键）
	/// </summary>
	public enum ProgramMessage
	{
		/// <summary>
		/// Because member names serve as resource keys, renaming a member changes the key the
		/// window looks up.
		/// </summary>
		LOAD_SOUND_FILE, LOAD_FIRMWARE_FILE,
		CHECK_PRODUCT, MESSAGE_CONNECTED, CHECK_HARDWARE, CHECK_DEALER_ID, CHECK_FIRMWARE, CHECK_FLASH_SPACE, CHECK_ING,
		IDLE_WAIT_RESET, IDLE_FREE, ERASE,
		WRITE_SOUND_CONFIG, WRITE_SOUND_TABLE, WRITE_FLASH, WRITE_CV, WRITE_DECODER_BOOT, WRITE_DECODER_FIRMWARE,
		DECODER_PROGRAM_SUCCESS, DECODER_PROGRAM_ERROR,
		MESSAGE_ERROR_READ_CV_FAILED, MESSAGE_ERROR_FILE_NO_DATA, MESSAGE_ERROR_CHECK_DEALER_ID,
		MESSAGE_WARNING_IS_NOT_DX_PRODUCT, MESSAGE_WARNING_UPGREED_HARDWARE_VERSION_ERROR,
		MESSAGE_WARNING_UPGREED_FIRMWARE_TYPE_ERROR, MESSAGE_WARNING_UPGREED_FIRMWARE_ERROR,
		MESSAGE_ERROR_DECODER_IS_NO_RESPONSE, MESSAGE_ERROR_WRITE_SOUND_CONFIG_FAILED,
		MESSAGE_ERROR_WRITE_SOUND_TABLE_FAILED, MESSAGE_ERROR_WRITE_SOUND_FILE_FAILED, MESSAGE_ERROR_ERASE_FAILED,
		MESSAGE_ERROR_WRITE_CV_FAILED, MESSAGE_ERROR_WRITE_EXCEPTION_PROGRAM_FAILED,
		MESSAGE_ERROR_DETECT_TRACK_NO_CAR, MESSAGE_ERROR_DETECT_TRACK_BUSY, MESSAGE_ERROR_DETECT_TRACK_SHORT,
		MESSAGE_ERROR_DETECT_TRACK_NO_RESPONSE, MESSAGE_ERROR_ADDRESS, MESSAGE_ERROR_CV_READ_FAILED
	}

	public enum TestEventType
	{
		/// <summary>
		/// As value 0, TEST_NONE is what an unset TestEventType field holds.
		/// </summary>
		TEST_NONE,
		TEST_DC, TEST_DCC, TEST_PROGRAM, TEST_SOUND
	}
}
