using System.Collections.Generic;
using System.IO;
using System.Net.Mail;

namespace WeBlog.Helpers
{
    /// <summary>
    /// A mail from a text file: its first line is the subject, the rest the body; each [Name]
    /// is replaced by the value assigned to Name.
    /// </summary>
    public class MailMessageTemplate
    {
        private readonly FileInfo _file;
        private readonly Dictionary<string, string> _variables = new Dictionary<string, string>();

        public MailMessageTemplate(FileInfo file)
        {
            _file = file;
        }

        public void AssignVariable(string name, string value)
        {
            _variables[name] = value;
        }

        public MailMessage Execute()
        {
            var text = File.ReadAllText(_file.FullName);
            foreach (var variable in _variables)
                text = text.Replace("[" + variable.Key + "]", variable.Value);

            var lines = text.Split(new[] { '\n' }, 2);
            return new MailMessage
            {
                Subject = lines[0].Trim(),
                Body = lines.Length > 1 ? lines[1].TrimStart('\r', '\n') : string.Empty
            };
        }
    }
}
