using EvneVia;
using System.Collections.Generic;

namespace IxdaFen
{
    #region 在编程、读写、查询状态过程中，返回的情况
    /// <summary>
    /// 在编程、读写、查询状态过程中，返回的情况
    /// </summary>
    public class TRACK_ERROR
    {

        /// <summary>
        /// 查询状态，在编程轨道上编程车不存在
        /// </summary>
        public const string NO_LOCO = "编程轨上无车";

        /// <summary>
        /// 编程轨上无电
        /// </summary>
        public const string NO_POWER = "无电";

        /// <summary>
        /// 编程忙，在未执行完 cv 操作时，命令码发送了忙，编程异常
        /// </summary>
        public const string BUSY = "编程轨忙";

        /// <summary>
        /// 编程轨发生短路
        /// </summary>
        public const string SHORT = "编程轨短路";

        /// <summary>
        /// 编程时，在编程轨上的车没有任何应答
        /// </summary>
        public const string NO_ACK = "编程器无应答";

        /// <summary>
        /// 编程时，写入失败
        /// </summary>
        public const string WRITE_ERROR = "写入失败";

        /// <summary>
        /// 编程时，读取失败
        /// </summary>
        public const string READ_ERROR = "读取失败";

        /// <summary>
        /// 读写的时候，地址不对
        /// </summary>
        public const string ADDRESS_ERROR = "地址不正确";
    }
    #endregion
    /// <summary>
    /// CV操作过程中，CV反馈的结果
    /// </summary>
    public class CVResult
    {
        /// <summary>
        /// 获取或设置报文CV操作是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 获取或设置CV操作类型
        /// </summary>
        public CVOperateType OperateType { get; set; }
        /// <summary>
        /// 获取或设置CV报文的文字描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 获取或设置CV操作读写的数据
        /// </summary>
        public byte Data { get; set; }
        /// <summary>
        /// 获取或设置CV操作或读连续地址返回的数据，数组之中也包括了成功操作的情况
        /// </summary>
        public byte[] Datas { get; set; }

        /// <summary>
        /// Keyed by CV address; neither constructor sets it, so it stays null unless a caller
        /// assigns it.
        /// </summary>
        public Dictionary<ushort, byte> DataDict { get; set; }
        /// <summary>
        /// 实例化一个默认的对象
        /// </summary>
        public CVResult(bool success, byte data)
        {
            // Used for a single read or write whose byte value is known; Description stays null.
            this.IsSuccess = success;
            this.Data = data;
        }

        /// <summary>
        /// 实例化一个只带结果的对象
        /// </summary>
        public CVResult(bool success)
        {
            this.IsSuccess = success;
        }

        /// <summary>
        /// 实例化一个默认的对象
        /// </summary>
        public CVResult(bool success, string des)
        {
            // Used to report an outcome as text, such as one of the TRACK_ERROR messages; Data
            // stays 0.
            this.IsSuccess = success;
            this.Description = des;
        }
    }
}
