/*
 * Stores a photo and its hash under an Id the caller supplies, because the key has no
 * AutoIncrement.
 */
using SQLite;

namespace SysaRen.Core.Models
{
    public class CandidateTemporaire
    {
        [PrimaryKey, Indexed]
        public int Id { get; set; }

        [Indexed]
        public byte[] PhotoFichier { get; set; }

        public string PhotoFichierHash { get; set; }
    }
}
