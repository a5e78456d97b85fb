namespace MelleVex.Data.EventArg
{
    /// <summary>
    /// Carries the element that was loaded.
    /// </summary>
    public class ElementLoadedArgs : EventArgsBase
    {
        public ImmlElement Element { get; private set; }

        public ElementLoadedArgs(ImmlElement element)
        {
            Element = element;
        }
    }
}
