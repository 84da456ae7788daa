/*
 * Declares the marker interface the connection classes share, the delegates used by their status
 * and packet events, and the read/write kind for CV operations.
 */
namespace IxdaFen
{
    /// <summary>
    /// 连接类的公共标识，ConnectionBase 实现它
    /// </summary>
    public interface IIxdaFen
    {
    }

    public delegate void GaltalixNetStatusEventHandler(object sender);
    public delegate void GaltalixNetPacketEventHandler(object sender, GaltalixNetPacketEventArgs e);

    /// <summary>
    /// CV操作类型
    /// </summary>
    public enum CVOperateType
    {
        Read,
        Write
    }
}
