using System.Net.Mail;
using WeBlog.Core;
using WeBlog.Helpers;
using WeBlog.Models;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace WeBlog.Services
{
    public class EmailService : IEmailService
    {
        private readonly DirectoryInfo _rootDirectory;
        private readonly ISiteConfiguration _configuration;

        public EmailService(ISiteConfiguration siteConfiguration)
        {
            _configuration = siteConfiguration;
            _rootDirectory = FileManager.EmailDirectory;
        }

        /// <summary>
        /// Gets the localized directory where the mail templates are stored
        /// </summary>
        private DirectoryInfo GetLocalizedDirectory()
        {
            var root = _rootDirectory;
            if (System.Globalization.CultureInfo.CurrentCulture != System.Globalization.CultureInfo.GetCultureInfo("en-US"))
            {
                var localized = Path.Combine(_rootDirectory.FullName, System.Globalization.CultureInfo.CurrentCulture.Name);
                if (Directory.Exists(localized))
                    root = new DirectoryInfo(localized);
            }

            return root;
        }

        /// <summary>
        /// Gets a <see cref="MailMessageTemplate"/> from the specified file name
        /// </summary>
        /// <param name="name">Name of the template file</param>
        /// <returns>Template instance</returns>
        private MailMessageTemplate GetMailTemplate(string name)
        {
            var fileInfo = new FileInfo(Path.Combine(GetLocalizedDirectory().FullName, name + ".txt"));
            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException("The mail template could not be found.", fileInfo.FullName);
            }

            return new MailMessageTemplate(fileInfo);
        }

        /// <summary>
        /// Sends the account registration mail
        /// </summary>
        /// <param name="user">User to send the email to</param>
        public void SendRegistrationMail(User user)
        {
            var template = GetMailTemplate("Register");
            template.AssignVariable("SiteName", _configuration.SiteName);
            var activationUrl = UrlHelpers.GetPermalink(string.Format("Account/Activate/{0}", user.UserId));
            template.AssignVariable("ActivationUrl", activationUrl.ToString());
            template.AssignVariable("SiteUrl", _configuration.SiteUrl);

            var mailMessage = template.Execute();
            mailMessage.To.Add(new MailAddress(user.Email));
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the forgot username email to the specified user
        /// </summary>
        /// <param name="user">User to send the mail to</param>
        public void SendForgotUsernameMail(User user)
        {
            var template = GetMailTemplate("ForgotUsername");

            template.AssignVariable("SiteName", _configuration.SiteName);
            template.AssignVariable("UserName", user.Email);
            template.AssignVariable("SiteUrl", _configuration.SiteUrl);
            var mailMessage = template.Execute();
            mailMessage.To.Add(new MailAddress(user.Email));
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the password reset email with the new password to the specified user
        /// </summary>
        /// <param name="password">The password</param>
        /// <param name="user">User to send the mail to</param>
        public void SendResetPasswordMail(User user, string password)
        {
            var template = GetMailTemplate("PasswordReset");

            template.AssignVariable("SiteName", _configuration.SiteName);
            template.AssignVariable("UserName", user.Email);
            template.AssignVariable("Password", password);

            var mailMessage = template.Execute();
            mailMessage.To.Add(new MailAddress(user.Email));
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the account activated email to the specified user
        /// </summary>
        /// <param name="user">User to send the mail to</param>
        public void SendAccountActivatedMail(User user)
        {
            var template = GetMailTemplate("Activated");
            template.AssignVariable("SiteUrl", _configuration.SiteUrl);
            template.AssignVariable("SiteName", _configuration.SiteName);
            var mailMessage = template.Execute();
            mailMessage.To.Add(new MailAddress(user.Email));
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the account created mail to the specified user
        /// </summary>
        /// <param name="user">User to send the mail to</param>
        /// <param name="password">Password assigned to the user</param>
        public void SendAccountNotificationEmail(User user, string password)
        {
            var template = GetMailTemplate("NewAccountNotification");
            template.AssignVariable("SiteUrl", _configuration.SiteUrl);
            template.AssignVariable("SiteName", _configuration.SiteName);
            template.AssignVariable("Email", user.Email);
            template.AssignVariable("Password", password);
            var mailMessage = template.Execute();
            mailMessage.To.Add(new MailAddress(user.Email));
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the contact e-mail (with a FROM of the contact's email)
        /// </summary>
        /// <param name="email">Contact form email</param>
        /// <param name="fullname">Contact full name</param>
        /// <param name="subject">Email subject</param>
        /// <param name="text">Email body</param>
        public void SendContactMail(string email, string fullname, string subject, string text, params string[] recipients)
        {
            var template = GetMailTemplate("Contact");

            template.AssignVariable("Email", email);
            template.AssignVariable("FullName", fullname);
            template.AssignVariable("Message", text);
            var mailMessage = template.Execute();
            mailMessage.Subject = subject;
            mailMessage.To.Add(string.Join(",", recipients));
            mailMessage.From = new MailAddress(email);
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the post published to the specified recipients
        /// </summary>
        /// <param name="post">The post</param>
        /// <param name="recipients">The recipients</param>
        public void SendPostPublished(Post post, params string[] recipients)
        {
            var template = GetMailTemplate("PostPublished");

            template.AssignVariable("FullName", post.Author.FullName);
            template.AssignVariable("PostPermalink", UrlHelpers.GetPermalink(post).ToString());
            template.AssignVariable("PostTitle", post.Title);
            var mailMessage = template.Execute();
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            mailMessage.To.Add(string.Join(",", recipients));
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the comment flagged email to the specified recipients
        /// </summary>
        /// <param name="comment">The comment</param>
        /// <param name="recipients">The recipients</param>
        public void SendCommentFlagged(PostComment comment, params string[] recipients)
        {
            var template = GetMailTemplate("CommentFlagged");
            template.AssignVariable("ContentUrl", UrlHelpers.GetPermalink(comment.Post).ToString());
            template.AssignVariable("SiteUrl", _configuration.SiteUrl);
            var mailMessage = template.Execute();
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            mailMessage.To.Add(string.Join(",", recipients));
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the post flagged email to the specified recipients
        /// </summary>
        /// <param name="post">The post</param>
        /// <param name="recipients">The recipients</param>
        public void SendPostFlagged(Post post, params string[] recipients)
        {
            var template = GetMailTemplate("PostFlagged");
            template.AssignVariable("PostTitle", post.Title);
            template.AssignVariable("PostPermalink", UrlHelpers.GetPermalink(post).ToString());
            template.AssignVariable("SiteUrl", _configuration.SiteUrl);
            var mailMessage = template.Execute();
            mailMessage.From = new MailAddress(_configuration.NoReplyEmailAddress);
            mailMessage.To.Add(string.Join(",", recipients));
            SendEmail(mailMessage);
        }

        /// <summary>
        /// Sends the message
        /// </summary>
        /// <param name="message">The message.</param>
        public static void SendEmail(MailMessage message)
        {
            using (var client = new SmtpClient())
            {
                // Mono's SmtpClient reads the host but not the delivery method of the smtp settings;
                // a relative pickup folder is taken under the web root.
                var settings = System.Configuration.ConfigurationManager.GetSection("system.net/mailSettings/smtp") as System.Net.Configuration.SmtpSection;
                if (settings != null && settings.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                {
                    client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                    client.PickupDirectoryLocation = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, settings.SpecifiedPickupDirectory.PickupDirectoryLocation);
                }
                client.Send(message);
            }
        }
    }
}
