using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// The ITransformable interface. This interface has to be
    /// implement to those objects all projection capabilities are wished to be utilized.
    /// </summary>
    public interface ITransformable
    {
        /// <summary>
        /// Gets or sets the matrix.
        /// </summary>
        /// <value>The matrix.</value>
        Matrix Matrix { get; set; }
    }
}
