using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using SysaRen.Core.Entities;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using Xamarin.Forms;

namespace SysaRen.Core.Services
{
    /// <summary>
    /// Sends a transfert to the web service through the login manager, and always answers with a
    /// result: NoConnection when the server cannot be reached, AlreadyTransmitted when the server
    /// says this candidate's test was already sent.
    /// </summary>
    public class TeletransmissionService : ITeletransmissionService
    {
        public async Task<ResponseTeletransmission> TeletransmissionCandidatEpreuve(Transfert transfert, string value)
        {
            try
            {
                var response = await DependencyService.Get<ILoginManager>().TeletransmissionCandidatEpreuve(transfert, value);
                response.AlreadyTransmitted = !response.Success && response.Message != null && response.Message.Contains(Constants.TeletransmissionAlreadyDone);
                return response;
            }
            catch (Exception e)
            {
                return new ResponseTeletransmission { NoConnection = IsConnectionFailure(e), Message = e.Message, Exception = e };
            }
        }

        private static bool IsConnectionFailure(Exception e)
        {
            for (var inner = e; inner != null; inner = inner.InnerException)
            {
                if (inner is HttpRequestException || inner is WebException || inner is SocketException || inner is IOException || inner is TimeoutException || inner is TaskCanceledException)
                    return true;
            }
            return false;
        }
    }
}
