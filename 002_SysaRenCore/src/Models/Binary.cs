/*
 * Pairs an integer Id with a raw byte payload; neither property has a SQLite attribute.
 */
using SQLite;

namespace SysaRen.Core.Models
{
    public class Binary
    {
        public int Id { get; set; }

        public byte[] Data { get; set; }
    }
}
