namespace Imml.Scene
{
    /// <summary>
    /// Extension methods used by the scene elements
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns false for NaN and the infinities
        /// </summary>
        public static bool IsValid(this float value)
        {
            return !(float.IsNaN(value) || float.IsInfinity(value));
        }
    }
}
