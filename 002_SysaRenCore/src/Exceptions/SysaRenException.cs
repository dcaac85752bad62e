/*
 * Defines the application's exception type. It can carry a message, an inner exception, a
 * dictionary of extra properties and a message meant for display. The four-argument constructor
 * chains to the three-argument one, which stores the dictionary. With the first two constructors
 * both extra properties stay null.
 */
using System;
using System.Collections.Generic;

namespace SysaRen.Core.Exceptions
{
    public class SysaRenException : Exception
    {
        public SysaRenException(string message) : base(message)
        {
        }

        public SysaRenException(string message, Exception inner) : base(message, inner)
        {
        }

        public SysaRenException(string message, Exception inner, Dictionary<string, string> appCenterProperties) : base(message, inner)
        {
            AppCenterProperties = appCenterProperties;
        }

        /// <summary>
        /// Chaining through this(...) sets AppCenterProperties before FriendlyMessage is assigned.
        /// </summary>
        public SysaRenException(string message, Exception inner, Dictionary<string, string> appCenterProperties, string friendlyMessage) : this(message, inner, appCenterProperties)
        {
            FriendlyMessage = friendlyMessage;
        }

        /// <summary>
        /// The caller's dictionary is stored by reference, so later changes to it show up here.
        /// </summary>
        public Dictionary<string, string> AppCenterProperties { get; set; }

        /// <summary>
        /// The friendly message then actually shows to the user when this exception occours..
        /// </summary>
        public string FriendlyMessage { get; set; }
    }
}
