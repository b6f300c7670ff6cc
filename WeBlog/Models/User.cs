using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WeBlog.Resources;

namespace WeBlog.Models
{
	/// <summary>
	/// The user model.
	/// </summary>
    public class User : IModel
	{
		/// <summary>
		/// Marks hashes in the salted format; Validate uses it to choose the verification path.
		/// </summary>
		private const string HashPrefix = "pbkdf2$";
		/// <summary>
		/// The count is not stored with the hash, so changing it makes every existing salted hash
		/// fail verification.
		/// </summary>
		private const int HashIterations = 10000;

		/// <summary>
		/// Gets or sets the user's id.
		/// </summary>
		[Key]
		public int UserId { get; set; }

		/// <summary>
		/// Gets or sets the user's first name.
		/// </summary>
		[Required]
		[StringLength(50)]
		public string FirstName { get; set; }

		/// <summary>
		/// Gets or sets the user's last name.
		/// </summary>
		[Required]
		[StringLength(50)]
		public string LastName { get; set; }

		/// <summary>
		/// Gets or sets the user's password.
		/// This will set the password hash.
		/// </summary>
		public string Password { set { PasswordHash = HashPassword(value); } }

		/// <summary>
		/// Gets or sets the user's password hash.
		/// </summary>
		[Required]
		[StringLength(255)]
		public string PasswordHash { get; set; }

		/// <summary>
		/// Gets or sets the user's email.
		/// </summary>
		[Required]
		[StringLength(255)]
		public string Email { get; set; }

		/// <summary>
		/// Gets or sets when the user last logged in.
		/// </summary>
		public DateTime? LastLoginTime { get; set; }

		/// <summary>
		/// Gets or sets whether the user has activated
		/// his/her account from the email they recieved.
		/// </summary>
		public bool Activated { get; set; }

		/// <summary>
		/// Gets or sets the users roles.
		/// </summary>
		public int RoleFlag { get; set; }

		/// <summary>
		/// Gets or sets the collection of posts that the user has made.
		/// </summary>
		///
		public virtual ICollection<Post> Posts { get; set; }
		
		/// <summary>
		/// Gets or sets the collection of pages that the user has made.
		/// </summary>
		public virtual ICollection<Page> Pages { get; set; }

		/// <summary>
		/// Gets the user's full name.
		/// </summary>
		public string FullName
		{
			get
			{
				return string.Join(" ", FirstName, LastName);
			}
		}

        public bool IsInRole(string name)
        {
            var role = RoleRepository.FindByName(name);
            // Every bit of the role must be set: RoleFlag 6 holds Editor (2) and Author (4) but
            // not Admin (1).
            return ((role.RoleValue & RoleFlag) == role.RoleValue);
        }


        public string[] GetRoles()
	    {
	        return RoleRepository.FindRoles().Where(role => IsInRole(role.Name)).Select(role => role.Name).ToArray();
	    }

        /// <summary>
        /// Helper method that will encrypt a string 
        /// using the MD5 encryption algorithm.
        /// </summary>
        /// <param name="data">The data to encrypt.</param>
        /// <returns>An encrypted string of the data using Md5</returns>
		private static string Md5Encrypt(string data)
		{
			var ascii = new ASCIIEncoding();

			var bytes = ascii.GetBytes(data);

			var md5 = MD5.Create();

			var hash = md5.ComputeHash(bytes);

			// Validate compares this string with stored older-format hashes, so changing either
			// encoding step stops them matching.
			return Encoding.UTF8.GetString(hash);
		}

		/// <summary>
		/// Creates a salted hash of a password.
		/// </summary>
		/// <param name="data">The password to hash.</param>
		/// <returns>The salt and the hash of the password.</returns>
		private static string HashPassword(string data)
		{
			var salt = new byte[16];
			new RNGCryptoServiceProvider().GetBytes(salt);

			var hash = new Rfc2898DeriveBytes(data, salt, HashIterations).GetBytes(32);

			// 16 salt bytes and 32 hash bytes encode to 24 and 44 characters: 76 in all, within
			// the 255 limit.
			return HashPrefix + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(hash);
		}

		/// <summary>
		/// Checks a password against a salted hash.
		/// </summary>
		/// <param name="password">The password to check.</param>
		/// <param name="storedHash">The salted hash to check against.</param>
		/// <returns>True when the password matches the hash.</returns>
		private static bool VerifyPasswordHash(string password, string storedHash)
		{
			// Base64 never contains '$', so this split is unambiguous.
			var parts = storedHash.Substring(HashPrefix.Length).Split('$');
			if (parts.Length != 2)
				return false;

			var salt = Convert.FromBase64String(parts[0]);
			var expected = Convert.FromBase64String(parts[1]);
			var actual = new Rfc2898DeriveBytes(password, salt, HashIterations).GetBytes(expected.Length);

			// Every byte is compared without an early exit, so timing does not depend on where the
			// first mismatch is.
			var difference = 0;
			for (var i = 0; i < expected.Length; i++)
				difference |= expected[i] ^ actual[i];

			return difference == 0;
		}

		/// <summary>
		/// Generates a password full of 6 random, uppercase letters.
		/// </summary>
		/// <returns>A string with the random password.</returns>
		internal static string GenerateRandomString()
		{
			var sb = new StringBuilder();
			var random = new RNGCryptoServiceProvider();
			var buffer = new byte[1];

			while (sb.Length < 6)
			{
				random.GetBytes(buffer);
				// Bytes 0 to 233 (9 × 26) map evenly onto A to Z; e.g. 27 gives 'B'.
				if (buffer[0] >= 234)
					continue;

				var c = Convert.ToChar(65 + buffer[0] % 26);
				sb.Append(c);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Regenerates a password.
		/// </summary>
		/// <returns>A random password.</returns>
		public string ResetPassword()
		{
			var password = GenerateRandomString();
			Password = password;

			// Only the hash is kept on the user; the returned plain text is the sole copy.
			return password;
		}

		/// <summary>
		/// Validates a password hash with a password.
		/// A matching hash in the older format is replaced by a salted hash.
		/// </summary>
		public bool Validate(string password)
		{
			if (PasswordHash.StartsWith(HashPrefix, StringComparison.Ordinal))
				return VerifyPasswordHash(password, PasswordHash);

			var hash = Md5Encrypt(password);
			if (!PasswordHash.Equals(hash))
				return false;

			// Rehashes into the salted format; the new hash persists only when the caller saves
			// the user.
			Password = password;
			return true;
		}
	}
}
