/*
 * Delegate and enums for file operation events; Progress is a second name for InProgress, so the
 * two compare equal.
 */
namespace DorteLor.Data.Services
{
    public delegate void FileOperationEventHandler(object sender, FileOperationEventArgs e);
    public enum FileOperationType
    {
        Create,
        Load,
        Save
    }
    public enum FileOperationStatus
    {
        Started,
        InProgress,
        Completed,
        Failed,
        Progress = InProgress
    }

}
