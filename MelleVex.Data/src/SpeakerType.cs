namespace MelleVex.Data
{
    /// <summary>
    /// Represents the configuration of speaekrs to use for the Sound element.
    /// </summary>
    public enum SpeakerType
    {
        /// <summary>
        /// Stereo is the zero value, so an unset SpeakerType field reads as Stereo.
        /// </summary>
        Stereo,
        Surround,
        Quad,
        Prologic,
        FivePointOne,
        SevenPointOne
    }
}
