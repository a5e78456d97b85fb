namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of condition.
    /// </summary>
    public enum ConditionSource
    {
        /// <summary>
        /// Indicates the condition is based on the event data, e.g. EventArgKey.
        /// </summary>
        EventData,
        /// <summary>
        /// Indicates the condition is based on runtime variables in an element.
        /// </summary>
        Element
    }
}
