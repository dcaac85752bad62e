/*
 * A lookup row pairing a caller-assigned Id with its Libelle label.
 */
using SQLite;

namespace SysaRen.Core.Models
{
    public class Langue
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Libelle { get; set; }
    }
}
