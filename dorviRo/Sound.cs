using DorteLor;

namespace dorviRo
{
    /// <summary>
    /// 当前打开的音效工程：.dxsd 用 dataSet，.dxsp 用 sound_project，Window2 打开或新建时赋值
    /// </summary>
    public static class Sound
    {
        public static SoundProjectDataSet dataSet;
        public static SoundProject sound_project;
    }
}
