/*
 * Carries one file operation's details to event handlers: which operation, its status, the file,
 * progress, elapsed time and, on failure, the exception.
 */
using System;

namespace DorteLor.Data.Services
{
    /// <summary>
    /// 文件操作事件参数: 操作类型、状态、文件、进度、耗时和失败时的异常
    /// </summary>
    public class FileOperationEventArgs : EventArgs
    {
        public FileOperationType OperationType { get; set; }
        public FileOperationStatus Status { get; set; }
        public string FilePath { get; set; }
        public int ProgressPercentage { get; set; }
        public long ElapsedMilliseconds { get; set; }
        public Exception Exception { get; set; }
    }
}
