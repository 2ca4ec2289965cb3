/*
 * Tells whether this process is the first running instance, using a named system mutex.
 */
namespace Rennotia.Notification.Office.Endpoint;

public class ProgramMutex
{
    private const string Name = "Rennotia.Notification.Office";
    private Mutex mutex;
    private bool createdNew;

    public bool IsFirstProgramInstance
    {
        get
        {
            if (mutex == null)
            {
                // Created and requested as owned only once; every later read returns the cached
                // createdNew.
                mutex = new Mutex(true, Name, out createdNew);
            }

            return createdNew;
        }
    }
}
