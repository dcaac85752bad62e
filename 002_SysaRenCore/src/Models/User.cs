/*
 * Represents a user as a SQLite row keyed by the string Identifiant. The three profile flags are
 * independent, so one user may hold several profiles at once.
 */
using SQLite;

namespace SysaRen.Core.Models
{
    public class User
    {
        [PrimaryKey]
        public string Identifiant { get; set; }

        public int IdCentrePassation { get; set; }

        public bool ProfilExaminateur { get; set; }

        public bool ProfilGestionnaireCentre { get; set; }

        public bool ProfilSurveillant { get; set; }

        public string Password { get; set; }

        public string Nom { get; set; }

        public string Prenom { get; set; }

        public string Email { get; set; }
    }
}
