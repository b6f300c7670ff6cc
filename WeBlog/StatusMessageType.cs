namespace WeBlog
{
	/// <summary>
	/// Defines the type of status message being used.
	/// <list type="bullet">
	/// <item>Success</item>
	/// <item>Warning</item>
	/// <item>Error</item>
	/// </list>
	/// </summary>	
	public enum StatusMessageType
	{
		/// <summary>
		/// Kind of status message shown to the user.
		/// </summary>
		Success,
		Warning,
		Error
	}
}
