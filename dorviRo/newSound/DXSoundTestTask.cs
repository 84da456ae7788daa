/*
 * Runs a background loop that calls DecoderRegister.task() about once a millisecond and raises
 * testEvent after each pass, so listeners can refresh from the register's state. Speed and
 * direction written through the set-only properties go straight into DecoderRegister and raise
 * testEvent at once, on the caller's thread. Start resets run_slot_id, stops the current slot's
 * sound nodes and launches the loop. Stop clears the flag the loop checks, and the loop raises
 * testEvent once more as it exits, so handlers can run on either thread.
 */
using DorteLor._80XX;
using System;
using System.Threading;

namespace dorviRo.newSound
{
    public class DXSoundTestTask
    {
        Thread testThread = null;

        /// <summary>
        /// Set true by the worker thread itself and cleared by Stop; the loop exits at its next
        /// check.
        /// </summary>
        bool testRun = false;

        /// <summary>
        /// Start resets it to 0, and nothing else in this class changes it.
        /// </summary>
        public int run_slot_id = 0;

        public event soundtestEventHandler testEvent;

        public DXDecoder_Register DecoderRegister = new DXDecoder_Register();

        public int Decoder_Speed
        {
            set
            {

                DecoderRegister.set_decoder_speed = value;
                testEvent?.Invoke(this, EventArgs.Empty);
            }
        }
        public Decoder_Direction Decoder_Dir
        {
            set
            {
                DecoderRegister.set_decoder_direction = value;
                testEvent?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool is_Run
        {
            get { return testRun; }
        }
        public DXSoundTestTask()
        {
        }

        public void Start()
        {
            run_slot_id = 0;
            if (!testRun)
            {
                // Nodes played in an earlier run play again.
                foreach (Sound_Node node in Sound.dataSet.CurrentSlot.Nodes) node.Play_Sound_stop();
                testThread = new Thread(SoundTestTask);
                testThread.IsBackground = true;
                testThread.Start();
            }
        }
        public void Stop()
        {
            testRun = false;
            // The register keeps its CVs and inputs for the next Start; only the sounds stop.
            foreach (Sound_Node node in Sound.dataSet.CurrentSlot.Nodes) node.Play_Sound_stop();
        }

        private void SoundTestTask()
        {
            int t = 0;
            testRun = true;

            while (testRun)
            {
                DecoderRegister.task();
                t++;

                testEvent?.Invoke(this, EventArgs.Empty);

                // Sleep(1) yields between passes; the real interval follows the system timer
                // resolution.
                Thread.Sleep(1);
            }
            // The final notification after the loop ends lets listeners see is_Run as false.
            testEvent?.Invoke(this, EventArgs.Empty);
        }

        public delegate void soundtestEventHandler(DXSoundTestTask sender, EventArgs e);

    }

    /// <summary>
    /// Holds a fixed three-point WPF PointCollection and a fixed text, both set in its constructor.
    /// </summary>
    internal class TestModel
    {
        public System.Windows.Media.PointCollection Paths;

        public string JudgmentActionText;

        public TestModel()
        {
            Paths = new System.Windows.Media.PointCollection(3);
            Paths.Add(new System.Windows.Point(15, 20));
            Paths.Add(new System.Windows.Point(150, 100));
            Paths.Add(new System.Windows.Point(350, 300));
            JudgmentActionText = "数量单价发临时卡吉林科技个阿斯利康就提前了让他加拉克丝解放区二楼可调节&sakdjf";
        }
    }

}
