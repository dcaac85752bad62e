/*
 * Async contract for signing in and retrieving data. ConnectAsync turns credentials into a string,
 * and the other calls take a string argument named jeton or value. It fetches a user profile, data
 * with or without photos, reference lists, documents, subjects, the minimum app version and
 * photos, and sends a Transfert. Overloads of GetDocumentsList and GetSujetEO also accept a local
 * document list or a last-update date.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SysaRen.Core.Entities;
using SysaRen.Core.Models;

namespace SysaRen.Core.Services.Managers
{
    public interface ILoginManager
    {
        Task<string> ConnectAsync(string login, string password);
        Task<User> RetrieveProfil(string value);
        Task<Data> GetAllData(bool withphoto, bool withoutphoto, string jeton);
        Task<List<Nationalite>> GetNationaliteListe(string jeton);
        Task<List<Pays>> GetPaysListe(string value);
        Task<List<Langue>> GetLangueListe(string value);
        Task<List<Document>> GetDocumentsList(string value);
        Task<List<Document>> GetDocumentsList(string value, List<Document> localDocumentList);

        Task<ResponseTeletransmission> TeletransmissionCandidatEpreuve(Transfert transfert, string value);

        Task<Sujet> GetSujetEO(string idSujet, string jeton);
        Task<Sujet> GetSujetEO(string idSujet, DateTime dateMajSujet, string jeton);

        Task<string> GetVersionApplicationSysaRenMinAsync(string jeton);

        Task<List<Binary>> GetAllPhotosFromWS(string jeton);

    }
}
