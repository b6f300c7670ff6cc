/*
 * Passes a one-shot status message from one request to the next and renders it. SetStatusMessage
 * stores the text, format and type in TempData. StatusMessage, called from a view, reads those
 * entries back and builds a container div carrying the type classes around an inner div carrying
 * the format classes. As TempData entries, they are kept until read and dropped at the end of the
 * request that reads them.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace WeBlog
{
    public static class TempDataExtensions
    {
        /// <summary>
        ///     You can use this method to set a status message to display with the next request.
        /// </summary>
        /// <param name="tempData"></param>
        /// <param name="message"></param>
        /// <param name="messageType"></param>
        /// <param name="messageFormat"></param>
        public static void SetStatusMessage(this TempDataDictionary tempData, string message, StatusMessageType messageType = StatusMessageType.Success, StatusMessageFormat messageFormat = StatusMessageFormat.BoldCenter)
        {
            // These three keys must match the ones StatusMessage reads.
            tempData["StatusMessageText"] = message;
            tempData["StatusMessageFormat"] = messageFormat;
            tempData["StatusMessageType"] = messageType;
        }

        /// <summary>
        ///     Displays a status message using the SetStatusMessage's message information.  By default will display
        ///     a success message with formatting BoldCenter
        /// </summary>
        /// <param name="htmlHelper"></param>
        /// <param name="messageType"></param>
        /// <param name="messageFormat"></param>
        /// <param name="htmlAttributes"></param>
        /// <param name="messageText"></param>
        /// <returns></returns>
        public static string StatusMessage(this HtmlHelper htmlHelper, StatusMessageType messageType = StatusMessageType.Success, StatusMessageFormat messageFormat = StatusMessageFormat.BoldCenter, string messageText = null, object htmlAttributes = null)
        {
            if (htmlHelper == null) return string.Empty;
            TempDataDictionary tempData = htmlHelper.ViewContext.TempData;
            // An explicit messageText wins over the stored text, but a stored format or type
            // overrides the arguments. For example, with Error passed and Success stored, the
            // container gets divStatusSuccess.
            if (string.IsNullOrEmpty(messageText))
            {
                messageText = (string)tempData["StatusMessageText"];
            }
            // With no text from either source, the helper returns an empty string.
            if (string.IsNullOrEmpty(messageText)) return string.Empty;
            if (tempData["StatusMessageFormat"] != null)
            {
                messageFormat = (StatusMessageFormat)tempData["StatusMessageFormat"];
            }
            if (tempData["StatusMessageType"] != null)
            {
                messageType = (StatusMessageType)tempData["StatusMessageType"];
            }
            // Create statusMessage
            var statusContent = new TagBuilder("div") { InnerHtml = messageText };
            // The message goes in as raw InnerHtml, so any markup in it is emitted unencoded.
            statusContent.AddCssClass("divStatusMessage");
            // Formats other than these two add no format class.
            switch (messageFormat)
            {
                case StatusMessageFormat.BoldCenter:
                    statusContent.AddCssClass("divStatusFormatBoldCenter");
                    break;
                case StatusMessageFormat.NormalBlock:
                    statusContent.AddCssClass("divStatusFormatNormalBlock");
                    break;
            }
            // Create content container
            var output = new TagBuilder("div") { InnerHtml = statusContent.ToString() };
            var additionalHtmlAttributes = htmlAttributes == null ? new RouteValueDictionary() : new RouteValueDictionary(htmlAttributes);
            // Caller attributes are merged first. AddCssClass then combines the container and type
            // classes with any class the caller passed, rather than replacing it.
            output.MergeAttributes(additionalHtmlAttributes);
            output.AddCssClass("divStatusContainer");
            // Types other than these three add no type class.
            switch (messageType)
            {
                case StatusMessageType.Success:
                    output.AddCssClass("divStatusSuccess");
                    break;
                case StatusMessageType.Warning:
                    output.AddCssClass("divStatusWarning");
                    break;
                case StatusMessageType.Error:
                    output.AddCssClass("divStatusError");
                    break;
            }
            return output.ToString();// Create statusMessage container and return 
        }
    }
}
