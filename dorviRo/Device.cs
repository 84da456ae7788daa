/*
 * Exposes one Programmer8100v22 through a static field, so every caller reaches the same instance.
 */
namespace dorviRo
{
    /// <summary>
    /// 8100 编程器，程序启动时创建，全程序共用
    /// </summary>
    public static class Device
    {
        public static LanrotixProgrammer.Programmer8100v22 programmer = new LanrotixProgrammer.Programmer8100v22();
    }
}
