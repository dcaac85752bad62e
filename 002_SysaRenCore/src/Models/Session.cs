/*
 * Represents a session as a SQLite row. Id is the primary key without auto-increment, so the
 * caller must supply it. Candidate and user ids are each held in one string. GetLogString
 * serializes every property.
 */
using System;
using Newtonsoft.Json;
using SQLite;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class Session : ILoggable
    {
        [PrimaryKey]
        public int Id { get; set; }

        public int CodeSession { get; set; }

        public DateTime DateDebut { get; set; }

        public DateTime DateFin { get; set; }

        public string TypeSession { get; set; }

        public string Statut { get; set; }

        public bool NumeroIdentiteUtilisable { get; set; }

        public string IdCandidates { get; set; }

        public string IdUsers { get; set; }
        
        public string GetLogString()
        {
            return JsonConvert.SerializeObject(this);
        }

        
    }
}
