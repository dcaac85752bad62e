/*
 * Describes a SQLite row that links one candidate (IdCandidate, CodeCandidat) to one épreuve
 * through KeyEpreuve. The row carries the Emargement and Oral byte arrays with their hashes and
 * dates, the task levels and the status flags. GetLogString turns the row into JSON for logging
 * but leaves out both byte arrays, so logs keep the hashes and metadata without the raw bytes.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class AssocCandidateEpreuve : ILoggable
    {
        public AssocCandidateEpreuve()
        {

        }

        /// <summary>
        /// With AutoIncrement, SQLite assigns Id on insert, so a new instance holds 0 until it is
        /// saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [NotNull, Indexed]
        public int IdCandidate { get; set; }
        [Indexed]
        public int CodeCandidat { get; set; }

        /// <summary>
        /// NotNull makes an insert or update with a null KeyEpreuve fail with a constraint error.
        /// The Indexed columns speed up lookups by candidate and by épreuve.
        /// </summary>
        [NotNull, Indexed]
        public string KeyEpreuve { get; set; }

        public bool BesoinSignature { get; set; }

        public bool BesoinPhoto { get; set; }

        public byte[] Emargement { get; set; }

        public string EmargementHash { get; set; }

        public DateTime DateOfEmargement { get; set; }

        /// <summary>
        /// Null means no transmission date. The non-nullable dates default to DateTime.MinValue
        /// instead.
        /// </summary>
        public DateTime? DateTeletransmission { get; set; }

        public byte[] Oral { get; set; }

        public string OralHash { get; set; }

        public TimeSpan TimeOfOral { get; set; }

        public DateTime DateOfOral { get; set; }

        public string Sujet { get; set; }

        public bool EpreuveEnded { get; set; }

        /// <summary>
        /// Nullable, so "no value" is kept apart from 0.
        /// </summary>
        public int? NiveauTache1 { get; set; }
        public int? NiveauTache2 { get; set; }
        public int? NiveauTache3 { get; set; }
        public int? SujetTache2 { get; set; }
        public int? SujetTache3 { get; set; }

        public bool NeedPassageOral { get; set; }

        public string ErrorMessage { get; set; }

        public bool IsWaitingForConnection { get; set; }

        /// <summary>
        /// Builds a fresh resolver on each call and registers the two byte-array properties under
        /// GetType(), which is the runtime type.
        /// </summary>
        public string GetLogString()
        {
            var contractResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            contractResolver.IgnoreProperty(GetType(), nameof(AssocCandidateEpreuve.Emargement));
            contractResolver.IgnoreProperty(GetType(), nameof(AssocCandidateEpreuve.Oral));
            var settings = new JsonSerializerSettings() { ContractResolver = contractResolver };
            return JsonConvert.SerializeObject(this, settings);
        }
    }
}
