/*
 * Moves document content between the content server and a local file, keeping a version file
 * beside it. Download fetches content through ContentClient, writes the base64 payload to the path
 * and records the server version in folder.ver in the same directory; opening only proceeds when
 * that download succeeded. On save, the file and the stored version are read back and uploaded
 * together, and the version the server returns overwrites the stored one. Client failures are not
 * rethrown but dispatched as received-exception events, and local read failures as
 * ReadingSavedFileFailed.
 */
using Microsoft.Extensions.Logging;
using Rennotia.Notification.Office.Actor.Events;
using Rennotia.Notification.Office.Framework.Clients;
using Rennotia.Notification.Office.Framework.Core;
using Rennotia.Notification.Office.Framework.FileSystems;
using System;
using System.IO;
using System.Net.Http;

namespace Rennotia.Notification.Office.Actor.FileActors;

public class FileActor : 
    IEventHandler<DownloadRequested>,
    IEventHandler<FileSaved>,
    IEventHandler<OpenFileRequested>
{
    #region Fields
    /// <summary>
    /// Together with VersionFileName this forms folder.ver, one file per directory, since its path
    /// depends only on the directory.
    /// </summary>
    private const string VersionExtension = ".ver";
    private const string VersionFileName = "folder";
    /// <summary>
    /// Message text sent with ReadingSavedFileFailed once the retried read has given up.
    /// </summary>
    private const string ReadingSavedFileFailedAfterTries = "Reading saved file failed after try(s)";

    private readonly ContentClient contentClient;
    private readonly LocalFileSystem localFileSystem;
    private readonly LocalPathBuilder pathBuilder;
    private readonly IFileProcess fileProcess;
    private readonly IEventDispatcher eventDispatcher;
    private readonly ILogger<FileActor> logger;
    #endregion

    #region Constructors
    public FileActor(
        ContentClient contentClient,
        LocalFileSystem localFileSystem,
        LocalPathBuilder pathBuilder,
        IFileProcess fileProcess,
        IEventDispatcher eventDispatcher,
        ILogger<FileActor> logger)
    {
        this.contentClient = contentClient;
        this.localFileSystem = localFileSystem;
        this.pathBuilder = pathBuilder;
        this.fileProcess = fileProcess;
        this.eventDispatcher = eventDispatcher;
        this.logger = logger;
    }
    #endregion

    #region Methods
    public void Handle(OpenFileRequested @event)
    {
        // The path comes from the path builder alone, because this event carries no data.
        var fullPath = pathBuilder.BuildFullPath();
        // Open is skipped when Download returned false after dispatching a client failure event.
        if(Download(fullPath))
        {
            fileProcess.Open(fullPath);
        }
    }

    public void Handle(DownloadRequested @event)
    {
        Download(@event.FullPath);
    }

    public void Handle(FileSaved @event)
    {
        ContentViewModel content;
        var fullPath = @event.FullPath;
        // The version file is read from and written to this directory.
        var directory = new FileInfo(fullPath).Directory;
        // Both reads share one try: an IOException from the content read (retried up to 3 times)
        // or from the version read aborts the upload; a missing folder.ver raises
        // FileNotFoundException, which is an IOException and lands here too.
        try
        {
            content = new ContentViewModel
            {
                Content = LoadContent(fullPath),
                Version = LoadVersion(directory)
            };
        }
        catch(IOException ex)
        {
            eventDispatcher.Dispatch(new ReadingSavedFileFailed { Message = ReadingSavedFileFailedAfterTries, Exception = ex });
            return;
        }

        // The upload target is rebuilt from the saved file's full path.
        var sgDocumentProtocol = pathBuilder.BuildFromFullPath(@event.FullPath);
        try
        {
            var saveResult = contentClient.SaveContent(content, sgDocumentProtocol);
            // The version is written only after SaveContent returns, so after a failed upload the
            // previous version stays on disk.
            SaveVersion(directory, saveResult.Version);
        }
        catch (UnsuccessfulResponseException ex)
        {
            eventDispatcher.Dispatch(new UnsuccessfulResponseExceptionReceived { Exception = ex });
            return;
        }
        catch (HttpRequestException ex)
        {
            eventDispatcher.Dispatch(new HttpRequestExceptionReceived { Exception = ex });
            return;
        }
        // Reached only when the upload and the version write both succeeded.
        logger.LogDebug($"Content was saved on server for: {new FileInfo(@event.FullPath).Name}");
    }

    private bool Download(string fullPath)
    {
        ContentViewModel content;
        try
        {
            content = contentClient.GetContent();
        }
        catch (UnsuccessfulResponseException ex)
        {
            eventDispatcher.Dispatch(new UnsuccessfulResponseExceptionReceived { Exception = ex });
            return false;
        }
        catch (HttpRequestException ex)
        {
            eventDispatcher.Dispatch(new HttpRequestExceptionReceived { Exception = ex });
            return false;
        }
        SaveContent(fullPath, content);
        // content may be null here; the null-conditional then passes null to both writes, and
        // File.WriteAllText with null writes an empty version file.
        SaveVersion(new FileInfo(fullPath).Directory, content?.Version);
        return true;
    }

    private void SaveContent(string fullPath, ContentViewModel content)
    {
        localFileSystem.WriteFromBase64(content?.Content, fullPath);
    }

    private string LoadContent(string fullPath)
    {
        // WaitRetry with Retry = 3 lets the read be attempted again before an IOException finally
        // reaches Handle(FileSaved).
        return localFileSystem.ReadToBase64(fullPath, new WaitRetry { Retry = 3 });
    }

    private void SaveVersion(DirectoryInfo directory, string version)
    {
        // Overwrites any existing folder.ver for the directory; the directory must already exist
        // or the write throws.
        File.WriteAllText(Path.Combine(directory.FullName, $"{VersionFileName}{VersionExtension}"), version);
    }

    private string LoadVersion(DirectoryInfo directory)
    {
        // Throws FileNotFoundException when no download has yet created folder.ver in this
        // directory.
        return File.ReadAllText(Path.Combine(directory.FullName, $"{VersionFileName}{VersionExtension}"));
    }
    #endregion
}
