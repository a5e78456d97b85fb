namespace MelleVex.Data
{
    /// <summary>
    /// Passed to each step of Util.RecurseIntoCollection; setting Continue to false stops the walk.
    /// </summary>
    public class RecurseData
    {
        public ImmlElement ChildElement { get; set; }
        public bool Continue { get; set; }
    }
}
