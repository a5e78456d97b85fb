namespace MelleVex.Data
{
	/// <summary>
	/// Specifies the filter type to use for MinFilter, MagFilter and MipFilter.
	/// </summary>
	public enum TextureFilter
	{
        /// <summary>
        /// No functionality.
        /// </summary>
        None,
		/// <summary>
		/// Interpolates colours of neighbouring pixels to create smoother textures.
		/// </summary>
		Bilinear,
		/// <summary>
		/// Interpolates the results of bilinear filtering as well as neighbouring mip map levels to create even smoother textures.
		/// </summary>
		Trilinear,
		/// <summary>
		/// Finds the effective textured location considering the neighbouring four pixels around a specific pixel, and calculates
		/// taking into consideration the skew and rotation angle.
		/// </summary>
		Anisotropic
	}
}
