/*
 * Wraps one private message for the details view.
 */
using System;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Web.Models
{
    public class MessageDetailsViewData
    {
        /// <summary>
        /// A null message throws ArgumentNullException.
        /// </summary>
        public MessageDetailsViewData(PrivateMessage message)
        {
            Message = message;

            if (message == null)
                throw new ArgumentNullException("message");
        }

        public PrivateMessage Message { get; private set; }
    }
}
