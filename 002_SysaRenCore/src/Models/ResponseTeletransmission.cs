/*
 * Holds the outcome of one transmission: status flags, a message and any exception. GetLogString
 * serializes every public property, including Exception.
 */
using System;
using Newtonsoft.Json;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Models
{
    public class ResponseTeletransmission : ILoggable
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool Expired { get; set; }
        public bool NoConnection { get; set; }
        public bool AlreadyTransmitted { get; set; }

        /// <summary>
        /// This stays null unless the code that builds the response assigns it.
        /// </summary>
        public Exception Exception { get; set; }

        public string GetLogString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
