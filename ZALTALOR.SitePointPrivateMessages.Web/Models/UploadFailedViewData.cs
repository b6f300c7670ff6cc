/*
 * An empty model type that carries no data.
 */
namespace ZALTALOR.SitePointPrivateMessages.Web.Models
{
    public class UploadFailedViewData
    {
    }
}
