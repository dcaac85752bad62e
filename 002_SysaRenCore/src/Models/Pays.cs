/*
 * A lookup row holding a caller-assigned Id and its Libelle label.
 */
using SQLite;

namespace SysaRen.Core.Models
{
    public class Pays
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Libelle { get; set; }
    }
}
