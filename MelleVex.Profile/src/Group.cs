/*
 * Holds a group's name, credentials, path, hostname and publisher account type; ToString returns
 * only the name.
 */
namespace MelleVex.Profile
{
    public class Group
    {
       public string Name { get; set; }
       public string Username { get; set; }
       public string Password { get; set; }
       public string Path { get; set; }
       public string Hostname { get; set; }
       public PublisherAccountType AccountType { get; set; }

       public override string ToString()
       {
           return this.Name;
       }
    }
}
