namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of a texture to apply to a part of a Model element.
    /// </summary>
    public enum TextureType
    {
        /// <summary>
        /// Represents a texture mapping of no specific type.
        /// </summary>
        None,
        /// <summary>
        /// Represents a texture to apply to the bumpmap channel.
        /// </summary>
        BumpMap,
        /// <summary>
        /// Represents a texture to apply to the detail map channel.
        /// </summary>
        DetailMap,
        /// <summary>
        /// Represents a texture to apply to the emissive channel.
        /// </summary>
        Emissive,
        /// <summary>
        /// Represents a texture to apply to the height map channel.
        /// </summary>
        HeightMap,
        /// <summary>
        /// Represents a texture to apply to the normal map channel.
        /// </summary>
        NormalMap,
        /// <summary>
        /// Represents a texture to apply to the specular map channel.
        /// </summary>
        SpecularMap
    }
}
