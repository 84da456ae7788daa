/*
 * Reads and writes DataSets and XmlSerializer models as XML files, and asks the user for paths
 * through Windows Forms dialogs. The async methods wrap the synchronous ones in Task.Run, so file
 * work runs on a thread-pool thread while dialogs run on the caller's thread. Both dialog helpers
 * return null on cancel, and the export methods then write nothing.
 */
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DorteLor.Data.Services
{
    /// <summary>
    /// 文件服务: 数据集与 XML 模型的读写, 选择文件用 System.Windows.Forms 的对话框
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// 选择要打开的文件, 取消时返回 null
        /// </summary>
        public string ShowOpenFileDialog(string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = filter })
            {
                // Any result other than OK, such as Cancel, returns null.
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }

        public void LoadXml(DataSet ds, string path)
        {
            // ReadXml adds the file's rows to the tables the DataSet already holds; it does not
            // clear them first.
            ds.ReadXml(path);
        }

        public void SaveXml(DataSet ds, string path)
        {
            ds.WriteXml(path);
        }

        public Task<string> ReadXmlFileAsync(string path)
        {
            // Exceptions from the read surface when the returned task is awaited.
            return Task.Run(() => ReadXmlFile(path));
        }

        public Task<T> ReadXmlToModelAsync<T>(string path)
        {
            return Task.Run(() => ReadXmlToModel<T>(path));
        }

        public Task WriteModelToXmlAsync<T>(string path, T model)
        {
            return Task.Run(() => WriteModelToXml(path, model));
        }

        /// <summary>
        /// 选择保存位置后写入, 取消时不写
        /// </summary>
        public Task ExportToXmlAsync<T>(T data)
        {
            // The dialog opens on the calling thread before any task exists, so the call must come
            // from an STA thread such as the UI thread; an empty string gives no default name.
            string path = ShowSaveFileDialog("");
            // Cancel returns an already completed task, so an awaiting caller sees the same result
            // as a finished write.
            if (path == null) return Task.CompletedTask;
            return WriteModelToXmlAsync(path, data);
        }

        public string ReadXmlFile(string path)
        {
            return File.ReadAllText(path);
        }

        public T ReadXmlToModel<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                // A new serializer is built on each call; a document whose root does not match T
                // makes Deserialize throw InvalidOperationException.
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public void WriteModelToXml<T>(string path, T model)
        {
            // File.Create truncates an existing file first, so a serialization error leaves the
            // file empty or partly written.
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, model);
            }
        }

        /// <summary>
        /// 以 fileName 为默认文件名选择保存位置后写入, 取消时不写
        /// </summary>
        public void ExportToXml<T>(T data, string fileName)
        {
            string path = ShowSaveFileDialog(fileName);
            if (path != null) WriteModelToXml(path, data);
        }

        public bool ValidateFileExists(string path)
        {
            return File.Exists(path);
        }

        private string ShowSaveFileDialog(string fileName)
        {
            // DefaultExt appends .xml when the user types a name without an extension.
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "XML文件|*.xml", DefaultExt = "xml", FileName = fileName })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
            }
        }
    }
}
