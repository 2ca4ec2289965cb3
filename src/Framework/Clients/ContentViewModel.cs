/*
 * Plain data object for content with its ID and version, serialized to and from JSON.
 */
namespace Rennotia.Notification.Office.Framework.Clients
{
    [System.Serializable]
    public class ContentViewModel
    {
        public ContentViewModel()
        {

        }

        public long ID { get; set; }
        public string Content { get; set; }
        public string Version { get; set; }
    }
}
