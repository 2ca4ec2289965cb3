using Newtonsoft.Json;
using Rennotia.Notification.Office.Framework.FileSystems;
using System.IO;

namespace Rennotia.Notification.Office.Framework.Processes;

/// <summary>
/// A string map that the program's instances share through one JSON file beside RootPath, outside
/// the watched documents.
/// </summary>
public class FileKeyValueStore
{
    private const string FileName = "memory.json";

    private readonly string path;

    public FileKeyValueStore(LocalFileSystemSettings fileSystemSettings)
    {
        path = Path.Combine(Directory.GetParent(fileSystemSettings.RootPath).FullName, FileName);
    }

    /// <summary>
    /// Throws FileNotFoundException when the file is missing; gives null for a missing key.
    /// </summary>
    public string Get(string key)
    {
        Read().TryGetValue(key, out var value);
        return value;
    }

    public void Set(string key, string value)
    {
        var values = File.Exists(path) ? Read() : new Dictionary<string, string>();
        values[key] = value;
        File.WriteAllText(path, JsonConvert.SerializeObject(values));
    }

    private Dictionary<string, string> Read()
    {
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
    }
}
