/*
 * Provides a single ExceptionLogger through the static Instance property, created on first access
 * and returned unchanged on later reads.
 */
using SysaRen.Core.Services.Interfaces;
using System;

namespace SysaRen.Droid.Services
{
    public class ExceptionLogger : IExceptionLogger
    {
        private static ExceptionLogger instance;

        public static ExceptionLogger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExceptionLogger();
                }
                return instance;
            }
        }

        public void LogException(Exception ex)
        {

        }
    }
}
