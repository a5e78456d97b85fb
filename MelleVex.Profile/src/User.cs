/*
 * Holds a user's personas and the active one. The persona constructor adds that persona and makes
 * it active; the default constructor leaves ActivePersona null.
 */
using System.Collections.Generic;
using MelleVex.Data.Collections;

namespace MelleVex.Profile
{
    public class User
    {
        public Persona ActivePersona { get; set; }
        public List<Persona> Personas { get; set; }

        public User()
        {
            this.Personas = new List<Persona>();
        }

        public User(Persona persona)
            : this()
        {
            this.Personas.Add(persona);
            this.ActivePersona = persona;
        }
    }
}
