/*
 * Holds one candidate's transmission record as a SQLite row. The row carries identity fields,
 * three binary payloads (photo, emargement, oral), each with a hash string, per-task levels and
 * subjects, and status flags. Two JSON views of the record are built with a contract resolver that
 * drops selected properties. GetLogString omits the payloads and the personal fields.
 * GetEmailString omits the payloads and the two internal ids, and keeps the personal data indented
 * for reading. The length properties let both outputs report payload sizes without including the
 * bytes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;
using SysaRen.Core.Models;
using SysaRen.Core.Resources;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Entities
{
    public class Transfert : ILoggable
    {
        /// <summary>
        /// A new record starts waiting for synchro. The other flags start false, and the completion
        /// date starts null.
        /// </summary>
        public Transfert()
        {
            IsWaitingForSynchro = true;
        }

        /// <summary>
        /// SQLite assigns Id on insert, so it stays 0 until the row is saved.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [NotNull]
        public int IdCandidate { get; set; }

        [NotNull]
        public int CodeCandidat { get; set; }

        [NotNull]
        public string CodeEpreuve { get; set; }

        [NotNull]
        public string KeyEpreuve { get; set; }

        public bool EtatCivilMisAJour { get; set; }

        public string Nom { get; set; }

        public string Prenom { get; set; }

        public DateTime DateNaissance { get; set; }

        public int IdSexe { get; set; }

        public int IdPaysNaissance { get; set; }

        public int IdNationalite { get; set; }

        public int IdLangue { get; set; }

        public string Mail { get; set; }

        public string NumeroIdentite { get; set; }

        public byte[] PhotoFichier { get; set; }

        public string PhotoFichierHash { get; set; }

        public byte[] Emargement { get; set; }

        public string EmargementHash { get; set; }

        public byte[] Oral { get; set; }

        public string OralHash { get; set; }

        public int? NiveauTache1 { get; set; }
        
        public int? NiveauTache2 { get; set; }

        public int? NiveauTache3 { get; set; }

        public int? SujetTache2 { get; set; }

        public int? SujetTache3 { get; set; }

        [NotNull]
        public string Identifiant { get; set; }

        public string ErreurTransfert { get; set; }

        public bool IsWaitingForConnexion { get; set; }

        public bool IsWaitingForSynchro { get; set; }


        /// <summary>
        /// This is null when there is no photo. It is not excluded from JSON, so logs show a size,
        /// for example 20480, instead of the bytes.
        /// </summary>
        public int? PhotoFichierLength => PhotoFichier?.Length;

        public int? EmargementLength => Emargement?.Length;

        public int? OralLength => Oral?.Length;
        public bool IsTransfertCompleted { get; set; }
        public DateTime? TransfertCompletionDate { get; set; }

        /// <summary>
        /// Kept out of both the table and the JSON. When TransfertCompletionDate is null,
        /// GetValueOrDefault supplies DateTime.MinValue, and that date is formatted into the
        /// resource text.
        /// </summary>
        [JsonIgnore, Ignore]
        public string TransfertCompletionDateString => 
            string.Format(Resources.Resources.TransfertSentOn, TransfertCompletionDate.GetValueOrDefault());

        public string GetLogString()
        {
            // Property names are plain strings here, so a renamed property no longer matches its
            // entry and would reappear in the log output.
            var contractResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            contractResolver.IgnoreProperty(GetType(), "PhotoFichier");
            contractResolver.IgnoreProperty(GetType(), "Emargement");
            contractResolver.IgnoreProperty(GetType(), "Oral");

            contractResolver.IgnoreProperty(GetType(), "DateNaissance");
            contractResolver.IgnoreProperty(GetType(), "Nom");
            contractResolver.IgnoreProperty(GetType(), "Prenom");
            contractResolver.IgnoreProperty(GetType(), "IdSexe");
            contractResolver.IgnoreProperty(GetType(), "IdNationalite");
            contractResolver.IgnoreProperty(GetType(), "IdPaysNaissance");
            contractResolver.IgnoreProperty(GetType(), "IdLangue");
            contractResolver.IgnoreProperty(GetType(), "Mail");
            contractResolver.IgnoreProperty(GetType(), "NumeroIdentite");
            // Without a Formatting argument the JSON is written on a single line, which suits a
            // log entry.
            return JsonConvert.SerializeObject(this, new JsonSerializerSettings { ContractResolver = contractResolver });
        }

        public string GetEmailString()
        {
            var contractResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            contractResolver.IgnoreProperty(GetType(), "PhotoFichier");
            contractResolver.IgnoreProperty(GetType(), "Emargement");
            contractResolver.IgnoreProperty(GetType(), "Oral");
            contractResolver.IgnoreProperty(GetType(), "Id");
            contractResolver.IgnoreProperty(GetType(), "IdCandidate");
            // Unlike the log string, this keeps the name, birth date, nationality, mail and
            // identity number, and drops only the payloads and the two ids.
            return JsonConvert.SerializeObject(this, Formatting.Indented,
                new JsonSerializerSettings { ContractResolver = contractResolver });
        }
    }
}
