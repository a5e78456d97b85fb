namespace MelleVex.Data
{
	/// <summary>
	/// Represents the support content type of the Text element.
	/// </summary>
	public enum SurfaceMode
	{
		/// <summary>
		/// Represents no specific content type, content type will be automatically calculated.
		/// </summary>
		Auto,
		/// <summary>
		/// Represents html content, rendered using Trident.
		/// </summary>
		HTML,
		/// <summary>
		/// Represents an image, supported by the engine.
		/// </summary>
		Image,
		/// <summary>
		/// Represents sound, supported by the engine, to be displayed as text.
		/// </summary>
		Sound,
		/// <summary>
		/// Represents simple text users wish to display, control through markup.
		/// </summary>
		Text,
		/// <summary>
		/// Represents a video supported by the engine, to be displayed as text.
		/// </summary>
		Video
	}
}
