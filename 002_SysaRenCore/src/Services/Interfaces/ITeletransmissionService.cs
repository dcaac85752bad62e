/*
 * Contract to send one Transfert with a string argument and get a ResponseTeletransmission back.
 */
using System.Threading.Tasks;
using SysaRen.Core.Entities;
using SysaRen.Core.Models;

namespace SysaRen.Core.Services.Interfaces
{
    public interface ITeletransmissionService
    {
        Task<ResponseTeletransmission> TeletransmissionCandidatEpreuve(Transfert transfert, string value);
    }
}
