/*
 * Describes a document's metadata (label, extension, update date, file path, hash and visibility
 * flags) as a SQLite row whose Id the caller supplies.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class Document : ILoggable
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Libelle { get; set; }
        public string Extension { get; set; }
        public DateTime DateMaj { get; set; }
        public string FilePath { get; set; }
        public string FichierHash { get; set; }
        public bool VisibleParExaminateur { get; set; }
        public bool VisibleParSurveillant { get; set; }

        public bool IsManuel { get; set; }
        /// <summary>
        /// Serializes every public property with default settings, with no ignore list.
        /// </summary>
        public string GetLogString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
