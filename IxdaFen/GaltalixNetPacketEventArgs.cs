/*
 * Carries a packet and the remote endpoint to packet event handlers; Packet starts as a new
 * instance, Remote starts null.
 */
using System;
using System.Net;
using EvneVia;

namespace IxdaFen
{
	/// <summary>
	/// 使用枚举对象声明指定的事件处理程序时用于数据的类型。
	/// </summary>
	public class GaltalixNetPacketEventArgs : EventArgs
	{
		public GaltalixNet_Packet Packet;
		public IPEndPoint Remote;
		/// <summary>
		///构造函数
		/// </summary>
		public GaltalixNetPacketEventArgs()
		{
			Packet = new GaltalixNet_Packet();
		}
	}
}
