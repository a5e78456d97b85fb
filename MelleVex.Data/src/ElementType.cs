using System.Collections.Generic;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an element type in IMML.
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Represents all element types, i.e. Any.
        /// </summary>
        All,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Background"/> element.
        /// </summary>
        Background,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Camera"/> element.
        /// </summary>
        Camera,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Dock"/> element.
        /// </summary>
        Dock,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Effect"/> element.
        /// </summary>
        Effect,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Grid"/> element.
        /// </summary>
        Grid,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Light"/> element.
        /// </summary>
        Light,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Model"/> element.
        /// </summary>
        Model,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Plugin.Plugin"/> element.
        /// </summary>
        Plugin,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Portal"/> element.
        /// </summary>
        Portal,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Primitive"/> element.
        /// </summary>
        Primitive,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Script"/> element.
        /// </summary>
        Script,
        /// <summary>
        /// Represents a <see cref="MelleVex.Script.Shader"/> element.
        /// </summary>
        Shader,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Sound"/> element.
        /// </summary>
        Sound,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Stack"/> element.
        /// </summary>
        Stack,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Text"/> element.
        /// </summary>
        Text,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Timeline"/> element.
        /// </summary>
        Timeline,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Trigger"/> element.
        /// </summary>
        Trigger,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Video"/> element.
        /// </summary>
        Video,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Web"/> element.
        /// </summary>
        Web,
        /// <summary>
        /// Represents a <see cref="MelleVex.Data.Widget"/> element.
        /// </summary>
        Widget
    }
}
