/*
 * Contract for a startup routine exposing a single parameterless Run entry point.
 */
namespace Rennotia.Notification.Office.Endpoint.Extensions;

public interface IStartup
{
    void Run();
}
