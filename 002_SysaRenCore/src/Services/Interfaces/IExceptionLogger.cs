/*
 * Contract with a single method for recording an exception.
 */
using System;

namespace SysaRen.Core.Services.Interfaces
{
    public interface IExceptionLogger
    {
        void LogException(Exception ex);
    }
}
