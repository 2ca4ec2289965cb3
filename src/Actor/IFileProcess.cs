/*
 * Abstraction FileActor uses to open a downloaded file at its full path.
 */
namespace Rennotia.Notification.Office.Actor;

public interface IFileProcess
{
    void Open(string fullPath);
}
