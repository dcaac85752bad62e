/*
 * Represents a stored file as a SQLite row, looked up by Key. The row holds the bytes, a hash
 * string and a derived length. The log output leaves out the bytes but keeps FileLength.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using SQLite;
using Newtonsoft.Json;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class Sujet : ILoggable
    {
        
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Unique and NotNull make SQLite reject a second row with the same Key, and a row with no
        /// Key.
        /// </summary>
        [Unique, NotNull]
        public string Key { get; set; }
        
        public string Libelle { get; set; }

        public string Extension { get; set; }
        
        public DateTime DateMaj { get; set; }

        public byte[] File { get; set; }
        
        public string FichierHash { get; set; }

        /// <summary>
        /// This is null when File is null, and it stands in for the bytes in the log output.
        /// </summary>
        public int? FileLength => File?.Length;

        public string GetLogString()
        {
            var contractResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            contractResolver.IgnoreProperty(GetType(), "File");
            return JsonConvert.SerializeObject(this,new JsonSerializerSettings() {ContractResolver = contractResolver});
            
        }
    }
}
