namespace MelleVex.Data.EventArg
{
    /// <summary>
    /// Raised when an element has been loaded.
    /// </summary>
    public class ElementLoadedArgs : EventArgsBase
    {
        public ElementLoadedArgs(ImmlElement element)
        {
        }
    }
}
