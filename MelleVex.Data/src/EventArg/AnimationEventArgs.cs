namespace MelleVex.Data.EventArg
{
    /// <summary>
    /// Names the element whose animation the event is about.
    /// </summary>
    public class AnimationEventArgs : EventArgsBase
    {
        public string ElementID { get; set; }
    }
}
