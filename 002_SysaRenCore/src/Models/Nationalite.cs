/*
 * A lookup row: a caller-assigned primary-key Id and a Libelle text.
 */
using SQLite;

namespace SysaRen.Core.Models
{
    public class Nationalite
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Libelle { get; set; }
    }
}
