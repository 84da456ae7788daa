/*
 * File access contract covering an open-file dialog, loading and saving a DataSet as XML, and four
 * XML calls (read text, read into a model, write a model, export), each given in synchronous and
 * Task-based form; the Task-based export takes no file name.
 */
using System.Data;
using System.Threading.Tasks;

namespace DorteLor.Data.Services
{
    public interface IFileService
    {
        string ShowOpenFileDialog(string filter);

        void LoadXml(DataSet ds, string path);
        void SaveXml(DataSet ds, string path);

        Task<string> ReadXmlFileAsync(string path);
        Task<T> ReadXmlToModelAsync<T>(string path);
        Task WriteModelToXmlAsync<T>(string path, T model);
        Task ExportToXmlAsync<T>(T data);

        string ReadXmlFile(string path);
        T ReadXmlToModel<T>(string path);
        void WriteModelToXml<T>(string path, T model);
        void ExportToXml<T>(T data, string fileName);
        bool ValidateFileExists(string path);
    }
}
