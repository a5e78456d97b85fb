/*
 * Declares a profile writer whose only member is an empty constructor.
 */
using MelleVex.Profile;
using System.Xml.Schema;

namespace MelleVex.Profile.IO
{
    public class ProfileWriter
    {
        public ProfileWriter()
        {
        }
    }
}
