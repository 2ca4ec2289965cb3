/*
 * Contract for attaching global exception handlers, invoked at host start by the hosted service.
 */
namespace Rennotia.Notification.Office.Endpoint.Core.ExceptionHandling;

public interface IExceptionHandling
{
    void Subscribe();
}
