/*
 * Holds a flat copy of AssocCandidateEpreuve's columns plus DateCreation, in a table of its own.
 * It has the same keys and indexes but implements no logging interface and has no
 * IsWaitingForConnection. Nothing here links the two types, so every copied value must be set by
 * whoever fills it.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class AssocCandidateEpreuveTransfert
    {
        public AssocCandidateEpreuveTransfert()
        {

        }

        /// <summary>
        /// Numbered by this table's own AutoIncrement, separately from the Id of any
        /// AssocCandidateEpreuve row.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [NotNull, Indexed]
        public int IdCandidate { get; set; }
        [Indexed]
        public int CodeCandidat { get; set; }

        [NotNull, Indexed]
        public string KeyEpreuve { get; set; }

        public bool BesoinSignature { get; set; }

        public bool BesoinPhoto { get; set; }

        public byte[] Emargement { get; set; }

        public string EmargementHash { get; set; }

        public DateTime DateOfEmargement { get; set; }

        public DateTime? DateTeletransmission { get; set; }

        public byte[] Oral { get; set; }

        public string OralHash { get; set; }

        public TimeSpan TimeOfOral { get; set; }

        public DateTime DateOfOral { get; set; }

        public string Sujet { get; set; }

        public bool EpreuveEnded { get; set; }

        public int? NiveauTache1 { get; set; }
        public int? NiveauTache2 { get; set; }
        public int? NiveauTache3 { get; set; }
        public int? SujetTache2 { get; set; }
        public int? SujetTache3 { get; set; }

        public bool NeedPassageOral { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue unless the creator sets it.
        /// </summary>
        public DateTime DateCreation { get; set; }
    }
}
