/*
 * Contract for outgoing mail. Account messages take a User, and reset and notification mails also
 * take the plain password. Contact, publish and flag messages take their recipients as a params
 * string array.
 */
using WeBlog.Models;
using WeBlog.Resources;
using System.Net.Mail;

namespace WeBlog.Services
{
    public interface IEmailService
    {
        void SendRegistrationMail(User user);
        void SendForgotUsernameMail(User user);
        void SendResetPasswordMail(User user, string password);
        void SendAccountActivatedMail(User user);
        void SendAccountNotificationEmail(User user, string password);
        void SendContactMail(string email, string fullname, string subject, string text, params string[] recipients);
        void SendPostPublished(Post post, params string[] recipients);
        void SendCommentFlagged(PostComment comment, params string[] recipients);
        void SendPostFlagged(Post post, params string[] recipients);
    }
    
}
