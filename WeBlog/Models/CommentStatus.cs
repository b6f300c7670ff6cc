namespace WeBlog.Models
{
	/// <summary>
	/// Model that defines the various types of comment statuses.
	/// </summary>
	public class CommentStatus
	{
		/// <summary>
		/// Gets the value of the status.
		/// </summary>
		public int Value { get; private set; }

		/// <summary>
		/// Gets readable string representation of the status.
		/// </summary>
		public override string ToString()
		{
			// Values outside the enum give an empty string; the int constructor and conversion let
			// such values in.
			switch (Value)
			{
				case (int)CommentStatuses.Any:
					return WeBlog.Resources.Strings.CommentStatus_Any;
				case (int)CommentStatuses.Pending:
					return WeBlog.Resources.Strings.CommentStatus_Pending;
				case (int)CommentStatuses.Approved:
					return WeBlog.Resources.Strings.CommentStatus_Approved;
				default:
					return string.Empty;
			}
		}

		// default
		private CommentStatus() : this(CommentStatuses.Any) { }

		/// <summary>
		/// Initializes the comment status.
		/// </summary>
		/// <param name="value">The comment status value.</param>
		public CommentStatus(int value)
		{
			// There is no range check: any int is kept as is, including ones with no
			// CommentStatuses member.
			Value = value;
		}

		/// <summary>
		/// Initializes the comment status.
		/// </summary>
		/// <param name="type">The comment status type.</param>
		public CommentStatus(CommentStatuses type)
		{
			Value = (int)type;
		}

		/// <summary>
		/// Converts a comment status to an int.
		/// </summary>
		/// <param name="type">The comment status to convert.</param>
		/// <returns>The value of the comment status.</returns>
		public static implicit operator int(CommentStatus type)
		{
			// A null status throws NullReferenceException here.
			return type.Value;
		}

		/// <summary>
		/// Converts a comment status integer value to a comment status instance.
		/// </summary>
		/// <param name="value">The comment integer value.</param>
		/// <returns>An instance of a comment status with the specified value.</returns>
		public static implicit operator CommentStatus(int value)
		{
			// Lets plain ints be used where a CommentStatus is expected, e.g. 2 becomes Approved.
			return new CommentStatus(value);
		}

		/// <summary>
		/// Converts a comment status instance to a comment status type.
		/// </summary>
		/// <param name="type">The comment status type to convert.</param>
		/// <returns>A comment status type that corresponds with the value.</returns>
		public static implicit operator CommentStatuses(CommentStatus type)
		{
			// An out-of-range value casts to an unnamed enum value rather than failing.
			return (CommentStatuses)type.Value;
		}

		/// <summary>
		/// Converts a comment status type to a comment status instance.
		/// </summary>
		/// <param name="type">The comment status type to convert.</param>
		/// <returns>A comment status instance that corresponds with the type.</returns>
		public static implicit operator CommentStatus(CommentStatuses type)
		{
			// Each conversion to the class allocates a new instance.
			return new CommentStatus(type);
		}
	}

	/// <summary>
	/// Enum that defines the various comment statuses.
	/// </summary>
	public enum CommentStatuses : int
	{
		/// <summary>
		/// Used when we want all categories instance of a specific comment status.
		/// </summary>
		Any = 0,
		/// <summary>
		/// Identifies a comment as pending.
		/// </summary>
		Pending = 1,
		/// <summary>
		/// Identifies a comment as approved.
		/// </summary>
		Approved = 2
	}
}
