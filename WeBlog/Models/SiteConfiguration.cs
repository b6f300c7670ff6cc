/*
 * Keeps settings for each site in two levels of dictionaries: first by site name, then by setting
 * name. The settings are loaded from SiteConfiguration.xml in the data directory. The constructor
 * calls Refresh, which replaces the whole map from the file, or leaves it empty when the file is
 * absent. Typed properties read through GetSetting, which falls back to a default and converts the
 * stored string to the default's type. They write through SetSetting, which changes memory only;
 * nothing reaches disk until Save is called.
 */
namespace WeBlog.Models
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using WeBlog.Helpers;

	public class SiteConfiguration : ISiteConfiguration
	{
		/// <summary>
		/// Key used for reads and writes whenever siteName is null.
		/// </summary>
		private const string DefaultSite = "default";
		/// <summary>
		/// Values stay as strings and are converted on every read.
		/// </summary>
		private Dictionary<string, Dictionary<string, string>> _settings;

		public SiteConfiguration()
		{
			Refresh();
		}

		public void Refresh()
		{
			// The map is reset before the existence check, so a missing file gives an empty map
			// and every getter returns its default.
			_settings = new Dictionary<string, Dictionary<string, string>>();
			var filename = Path.Combine(FileManager.DataDirectory.FullName, "SiteConfiguration.xml");

			if (!File.Exists(filename))
                return;

		    var doc = XDocument.Load(filename);

		    // Each Site element becomes one entry, and Setting elements anywhere beneath it map
		    // their name attribute to their text. A missing name attribute throws
		    // NullReferenceException. A repeated site name or setting name throws
		    // ArgumentException from ToDictionary.
		    _settings = doc.Descendants("Site")
                .Select(x => new
                {
                    SiteName = x.Attribute("name").Value,
                    Settings = x.Descendants("Setting")
                        .ToDictionary(s => s.Attribute("name").Value, s => s.Value)
                })
                .ToDictionary(x => x.SiteName, x => x.Settings);
		}

        /// <summary>
        /// Returns null when either the site or the setting is absent; a named site does not fall
        /// back to the default site.
        /// </summary>
        private string FindSetting(string name, string siteName = null)
        {
            if (_settings.ContainsKey(siteName ?? DefaultSite))
            {
                var siteSettings = _settings[siteName ?? DefaultSite];

                if (siteSettings.ContainsKey(name))
                {
                    return siteSettings[name];
                }
            }

            return null;
        }

        public dynamic GetSetting(string name, dynamic defaultValue, string siteName = null)
		{
            // Check for smart defaults and handle accordingly
            var value = FindSetting(name, siteName);

            // The runtime type of the default picks the conversion. For example, PostsPerPage with
            // a stored "25" returns 25, and with nothing stored returns 10. A stored "abc" makes
            // Convert.ToInt32 throw FormatException.
            if (defaultValue.GetType() == typeof(string))
            {
                return value ?? defaultValue;
            }

            if (defaultValue.GetType() == typeof(DateTime))
            {
                return value == null ? defaultValue : Convert.ToDateTime(value);
            }

            if (defaultValue.GetType() == typeof(int))
            {
                return value == null ? defaultValue : Convert.ToInt32(value);
            }

            if (defaultValue.GetType() == typeof(bool))
            {
                return value == null ? defaultValue : Convert.ToBoolean(value);
            }

		    // Reached for any default that is not a string, DateTime, int or bool.
		    throw new NotSupportedException();
        }

		/// <summary>
		/// Values are stored with Convert.ToString, so true becomes "True", which Convert.ToBoolean
		/// reads back in GetSetting.
		/// </summary>
		public void SetSetting(string name, dynamic value, string siteName = null)
		{
		    // Create the site if it's missing
		    if (!_settings.ContainsKey(siteName ?? DefaultSite))
		        _settings.Add(siteName ?? DefaultSite, new Dictionary<string, string>());

			var siteSettings = _settings[siteName ?? DefaultSite];

		    // Set the value
		    if (siteSettings.ContainsKey(name))
		    {
                siteSettings[name] = Convert.ToString(value);
		    }
		    else
		    {
                siteSettings.Add(name, Convert.ToString(value));
		    }
		}

		/// <summary>
		/// Each property pairs a key with a literal default, and all of them use the default site;
		/// the literal's type decides how GetSetting parses the stored text.
		/// </summary>
		public string NoReplyEmailAddress
		{
			get { return GetSetting("NoReplyEmailAddress", "noreply@mail.example"); }
			set { SetSetting("NoReplyEmailAddress", value); }
		}

		public bool AllowAnonymousRatings
		{
			get { return GetSetting("AllowAnonymousRatings", true); }
			set { SetSetting("AllowAnonymousRatings", value); }
		}

		public bool AllowAnonymousComments
		{
			get { return GetSetting("AllowAnonymousComments", true); }
			set { SetSetting("AllowAnonymousComments", value); }
		}

		public bool AllowOpenRegistration
		{
			get { return GetSetting("AllowOpenRegistration", false); }
			set { SetSetting("AllowOpenRegistration", value); }
		}

		public bool AreCommentsEnabled
		{
			get { return GetSetting("AreCommentsEnabled", true); }
			set { SetSetting("AreCommentsEnabled", value); }
		}

		public bool ModerateComments
		{
			get { return GetSetting("ModerateComments", false); }
			set { SetSetting("ModerateComments", value); }
		}

		public bool SocialNetworkingSupport
		{
			get { return GetSetting("SocialNetworkingSupport", true); }
			set { SetSetting("SocialNetworkingSupport", value); }
		}

		public int PostsPerPage
		{
			// The int literal makes GetSetting parse the stored text with Convert.ToInt32.
			get { return GetSetting("PostsPerPage", 10); }
			set { SetSetting("PostsPerPage", value); }
		}

		public bool SendCommentEmail
		{
			get { return GetSetting("SendCommentEmail", false); }
			set { SetSetting("SendCommentEmail", value); }
		}

		public string SiteDescription
		{
			get { return GetSetting("SiteDescription", "The ultimate blogging engine"); }
			set { SetSetting("SiteDescription", value); }
		}

		public string SiteName
		{
			get { return GetSetting("SiteName", "WeBlog"); }
			set { SetSetting("SiteName", value); }
		}

		public string SiteUrl
		{
			get { return GetSetting("SiteUrl", "http://localhost"); }
			set { SetSetting("SiteUrl", value.ToString()); }
		}

		public string CommentEmailSubjectPrefix
		{
			get { return GetSetting("CommentEmailSubjectPrefix", "WeBlog Comment: "); }
			set { SetSetting("CommentEmailSubjectPrefix", value); }
		}

		public string SiteMetaKeywords
		{
			get { return GetSetting("SiteMetaKeywords", string.Empty); }
			set { SetSetting("SiteMetaKeywords", value); }
		}

		public string SiteMetaDescription
		{
			get { return GetSetting("SiteMetaDescription", string.Empty); }
			set { SetSetting("SiteMetaDescription", value); }
		}

		public bool TrackPostVisits
		{
			get { return GetSetting("TrackPostVisits", false); }
			set { SetSetting("TrackPostVisits", value); }
		}

		public string TrackingScript
		{
			get { return GetSetting("TrackingScript", string.Empty); }
			set { SetSetting("TrackingScript", value); }
		}

		public string DateFormat
		{
			get
			{
				try
				{
					// Declaring the local as string turns the dynamic result into a string.
					string format = GetSetting("DateFormat", "MM/dd/yyyy");

					// Try it out, we don't want illegal date formats
					DateTime.Now.ToString(format);

					return format;
				}
				catch (FormatException)
				{
					// Only the returned value falls back; the invalid format stays in the map and
					// Save still writes it out.
					return "MM/dd/yyyy";
				}
			}
			set { SetSetting("DateFormat", value); }
		}

		public string Theme
		{
			get { return GetSetting("Theme", "Default"); }
			set { SetSetting("Theme", value); }
		}

		public string FeedFormat
		{
			get { return GetSetting("FeedFormat", "RSS"); }
			set { SetSetting("FeedFormat", value); }
		}

		public int MinPasswordLength
		{
			get { return GetSetting("MinPasswordLength", 6); }
			set { SetSetting("MinPasswordLength", value); }
		}

		/// <summary>
		/// Save rebuilds the whole file from the in-memory map and overwrites it, so edits made to
		/// the file since the last Refresh are lost. It writes the same shape Refresh reads: a
		/// SiteConfiguration root, Site elements with a name attribute, and Setting children whose
		/// text is the value.
		/// </summary>
		public void Save()
		{
		    var filename = Path.Combine(FileManager.DataDirectory.FullName, "SiteConfiguration.xml");
            var document = new XElement("SiteConfiguration");

		    foreach (var site in _settings.Keys)
		    {
                var siteElement = new XElement("Site", new XAttribute("name", site));

                foreach (var setting in _settings[site])
                    siteElement.Add(new XElement("Setting", new XAttribute("name", setting.Key), setting.Value));

                document.Add(siteElement);
		    }

            var doc = new XDocument(document);
            doc.Save(filename);
		}
	}
}
