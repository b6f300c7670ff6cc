using System.Text.RegularExpressions;

namespace WeBlog
{
    public static class Utils
    {
        /// <summary>
        /// Makes a slug of a title: blanks become '-' and any other character that is not a
        /// letter, digit, '-' or '_' is dropped, e.g. "Welcome to WeBlog!" gives "Welcome-to-WeBlog".
        /// </summary>
        public static string RemoveIllegalCharacters(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;
            var slug = Regex.Replace(text.Trim(), @"\s+", "-");
            return Regex.Replace(slug, @"[^\w\-]", string.Empty);
        }
    }
}
