/*
 * Grades an IMML message as an error, a warning or a plain message.
 */
namespace MelleVex.Imml.Logging
{
    public enum ImmlMessageCategory
    {
        Error,
        Warning,
        Message
    }
}
