/*
 * One listed message's fingerprint and its export tick box.
 */
namespace ZALTALOR.SitePointPrivateMessages.Web.Models
{
    public class MessageExportOption
    {
        public bool Action { get; set; }

        public string FingerPrint { get; set; }
    }
}
