using MelleVex.FrameworkBase.Collections;

namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// The ISceneNode interface provides common functionality for
    /// all nodes used in the scene tree.
    /// </summary>
    public interface ISceneNode
    {
        /// <summary>
        /// Gets the node type.
        /// </summary>
        /// <value>The type of the node.</value>
        NodeType Type { get; }

        /// <summary>
        /// Gets the ID of this node.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <typeparam name="T">Type of value that was set to the property</typeparam>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        void SetProperty<T>(string property, T value);

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <typeparam name="T">Type of value that the property expects</typeparam>
        /// <param name="property">The property.</param>
        /// <returns></returns>
        T GetProperty<T>(string property);

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <returns>PropertyCollection.</returns>
        PropertyCollection GetProperties();

        /// <summary>
        /// Does this node have a property with the specified name?
        /// </summary>
        /// <param name="property">The property</param>
        /// <returns></returns>
        bool ContainsProperty(string property);
    }
}
