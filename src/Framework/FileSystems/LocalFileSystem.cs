using System.IO;

namespace Rennotia.Notification.Office.Framework.FileSystems;

public class LocalFileSystem
{
    /// <summary>
    /// Creates the file's folder. A null content gives an empty file.
    /// </summary>
    public void WriteFromBase64(string base64, string fullPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllBytes(fullPath, base64 == null ? new byte[0] : Convert.FromBase64String(base64));
    }

    /// <summary>
    /// Reads while others keep the file open for writing. An IOException, such as the editor still
    /// holding the file, is tried again after the wait; the last one is rethrown.
    /// </summary>
    public string ReadToBase64(string fullPath, WaitRetry waitRetry)
    {
        for (var attempt = 1; ; attempt++)
        {
            try
            {
                using (var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return Convert.ToBase64String(memory.ToArray());
                }
            }
            catch (IOException) when (attempt < waitRetry.Retry)
            {
                Thread.Sleep(waitRetry.Wait);
            }
        }
    }
}
