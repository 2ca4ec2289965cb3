/*
 * Exception that carries the HTTP response behind it and uses that response's reason phrase as its
 * message.
 */
using System.Runtime.Serialization;

namespace Rennotia.Notification.Office.Framework.Clients;

[Serializable]
public class UnsuccessfulResponseException : Exception
{
    public UnsuccessfulResponseException() : this(default)
    {
    }

    /// <summary>
    /// A null response, or one with no reason phrase, passes a null message, so Message falls back
    /// to the default Exception text.
    /// </summary>
    public UnsuccessfulResponseException(HttpResponseMessage? responseMessage) : base(responseMessage?.ReasonPhrase)
    {
        ResponseMessage = responseMessage;
    }

    public UnsuccessfulResponseException(HttpResponseMessage? responseMessage, Exception innerException)
        : base(responseMessage?.ReasonPhrase, innerException)
    {
        ResponseMessage = responseMessage;
    }

    protected UnsuccessfulResponseException(SerializationInfo info, StreamingContext context) : base(info,
        context)
    {
    }

    public HttpResponseMessage? ResponseMessage { get; }
}
