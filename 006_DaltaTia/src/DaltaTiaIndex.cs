using EvneVia;

namespace LanrotixProgrammer
{
	public delegate void GaltalixNetProgramPacketEventHandler(object sender, GaltalixNetProgramPacketEventArgs e);
	public delegate void DaltaTiaTestEventHandler(object sender, DaltaTiaTestEventArgs e);
	public delegate void GaltalixNetProgramStatusEventHandler(object sender);
	public delegate void GaltalixNetProgramEventHandler(object sender, GaltalixNetProgramEventArgs e);

	public enum ProgramEvent
	{
		/// <summary>
		/// These values name the stages of a module check, from loading through to the finish.
		/// </summary>
		LOAD_MODULE, CHECK_MODULE, CHECK_HARDWARE, CHECK_SOFTWARE, CHECK_FILE_SIZE,
		CHECK_PROCESS, CHECK_MESSAGE,
		/// <summary>
		/// There are two finishing values, so listeners must treat either one as the end of a
		/// check.
		/// </summary>
		CHECK_ERROR, CHECK_FINISH_SUCCESS, CHECK_FINISH_FAILED
	}

	public enum TestEventType
	{
		/// <summary>
		/// TEST_NONE is the default value and means no test is running.
		/// </summary>
		TEST_NONE,
		TEST_DC, TEST_DCC, TEST_PROGRAM, TEST_SOUND
	}
}
