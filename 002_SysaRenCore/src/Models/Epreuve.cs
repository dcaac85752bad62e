/*
 * Holds an épreuve row with its session details and its photo and visibility flags. Id is
 * auto-incremented, and Key must be non-null and unique.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class Epreuve : ILoggable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Unique makes inserting a second row with an existing Key fail with a constraint error,
        /// and NotNull rejects a null Key.
        /// </summary>
        [Unique, NotNull]
        public string Key { get; set; }
        public string CodeEpreuve { get; set; }
        public string Libelle { get; set; }
        public string Statut { get; set; }
        public string Sujet { get; set; }
        public bool PhotoObligatoire { get; set; }
        public bool TraitementEpreuveOraleo { get; set; }
        public bool MajEtatcivilAutorisee { get; set; }
        public bool VisibleParExaminateur { get; set; }
        public bool VisibleParSurveillant { get; set; }
        public int CodeSession { get; set; }
        public string TypeSession { get; set; }
        public string StatutSession { get; set; }
        public DateTime DateDebutSession { get; set; }
        public DateTime DateFinSession { get; set; }
        public string IdUsers { get; set; }
        /// <summary>
        /// YesForAllPhoto and NoForAllPhoto are independent; nothing here stops both being true.
        /// </summary>
        public bool YesForAllPhoto { get; set; }
        public bool NoForAllPhoto { get; set; }

        /// <summary>
        /// Serializes every public property with default settings, IdUsers included.
        /// </summary>
        public string GetLogString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
