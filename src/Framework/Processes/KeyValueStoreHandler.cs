using Newtonsoft.Json;
using Rennotia.Notification.Office.Actor;
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.Servers;
using System.IO;

namespace Rennotia.Notification.Office.Framework.Processes;

/// <summary>
/// Hands the newest sign-in of each server to the running instance: every launch stores its token
/// under its server's address, and a save takes the token stored for the document's server.
/// </summary>
public class KeyValueStoreHandler
{
    private readonly FileKeyValueStore keyValueStore;
    private readonly SgToken sgToken;
    private readonly ServerAddressBuilder addressBuilder;
    private readonly IEventDispatcher eventDispatcher;

    public KeyValueStoreHandler(FileKeyValueStore keyValueStore, SgToken sgToken, ServerAddressBuilder addressBuilder, IEventDispatcher eventDispatcher)
    {
        this.keyValueStore = keyValueStore;
        this.sgToken = sgToken;
        this.addressBuilder = addressBuilder;
        this.eventDispatcher = eventDispatcher;
    }

    public void Configure()
    {
        keyValueStore.Set(addressBuilder.BaseAddress, JsonConvert.SerializeObject(sgToken));
    }

    /// <summary>
    /// Without the store file the current token stays.
    /// </summary>
    public void RefreshToken(string baseAddress)
    {
        try
        {
            var stored = keyValueStore.Get(baseAddress);
            if (stored != null)
            {
                sgToken.RefreshToken(JsonConvert.DeserializeObject<SgToken>(stored));
            }
        }
        catch (FileNotFoundException ex)
        {
            eventDispatcher.Dispatch(new MemoryFileNotFoundExceptionReceived { Exception = ex });
        }
    }
}
