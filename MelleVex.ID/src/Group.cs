/*
 * Holds a group name that is set once at construction.
 */
namespace MelleVex.ID
{
    public class Group
    {
        public string Name { get; private set; }

        public Group(string name)
        { 
            this.Name = name;
        }
    }
}
