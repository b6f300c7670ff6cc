namespace WeBlog
{
	/// <summary>
	/// Allows the developer control over the format of the status message.
	/// Options: 
	/// <list type="bullet">
	/// <item>
	/// <description>NormalBlock: shows status message in a block</description>
	/// </item>
	/// <item>
	/// <description>BoldCenter: shows the status message as centered, bold text</description>
	/// </item>
	/// </list>
	/// </summary>	
	public enum StatusMessageFormat
	{
		/// <summary>
		/// Layout choice for rendering a status message.
		/// </summary>
		BoldCenter,
		NormalBlock
	}
}
