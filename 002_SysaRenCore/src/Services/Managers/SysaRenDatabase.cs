/*
 * Wraps one SQLite file opened through sqlite-net's SQLiteAsyncConnection and gives read, upsert
 * and delete helpers for each entity table, plus copies of candidates and candidate-Epreuve links
 * kept in separate transfer tables. InitializeAsync creates Connection and the tables, so it must
 * run before any other member. Delete closes and nulls Connection and removes the file, so
 * InitializeAsync has to run again after it. Many queries depend on App.CurrentUser: its
 * Identifiant is searched inside ";"-delimited IdUsers lists, and its ProfilExaminateur and
 * ProfilSurveillant flags pick the visibility column to filter on. A small in-memory cache of
 * candidate photo hashes and bytes is filled from the Candidate table and checked to decide
 * whether photos must be loaded again.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaRen.Core.Entities;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.ViewModels.Common;
using Xamarin.Forms;

namespace SysaRen.Core.Services.Managers
{
    /// <summary>
    /// Holds one connection per instance; the file path is fixed at construction and reused by
    /// InitializeAsync and Delete.
    /// </summary>
    public class SysaRenDatabase
    {
        /// <summary>
        /// Null until InitializeAsync runs and null again after Delete, so every query method
        /// throws a NullReferenceException in those windows.
        /// </summary>
        public SQLiteAsyncConnection Connection { get; set; }
        /// <summary>
        /// Resolved from the DependencyService on every access rather than stored, so an ILog must
        /// be registered before the first logging call.
        /// </summary>
        public ILog Logger => DependencyService.Resolve<ILog>();

        /// <summary>
        /// Path of the database file, used both to open the connection and to delete the file.
        /// </summary>
        string _dbPath;
        /// <summary>
        /// Photo cache keyed by CodeCandidat, each value pairing the photo hash with the photo
        /// bytes as read from the Candidate table.
        /// </summary>
        Dictionary<int, Tuple<string, byte[]>> listOfCandidatPhoto = new Dictionary<int, Tuple<string, byte[]>>();
        /// <summary>
        /// Flat list of the photo hashes seen so far; CheckNeedLoadPhoto compares stored candidates
        /// against it.
        /// </summary>
        List<string> listOfHash = new List<string>();
        /// <summary>
        /// Returns true as soon as one stored candidate has a PhotoFichierHash missing from
        /// listOfHash, and false when all are present or the Candidate table is empty.
        /// </summary>
        public async Task<bool> CheckNeedLoadPhoto()
        {
            // The null guards rebuild both collections so a null field cannot break the Contains
            // call below.
            if (listOfHash == null)
            {
                listOfHash = new List<string>();
            }

            if (listOfCandidatPhoto == null)
            {
                listOfCandidatPhoto = new Dictionary<int, Tuple<string, byte[]>>();
            }
            // Reads the full Candidate table, photo bytes included, on every call.
            var candidates = await Connection.Table<Candidate>().ToListAsync();
            foreach (Candidate candidate in candidates)            {
                // List.Contains accepts a null hash, so a candidate without a hash counts as known
                // only if a null was added earlier, as SetListOfHash does.
                if (!listOfHash.Contains(candidate.PhotoFichierHash))                {
                    return true;                }
            }
            return false;
        }
        /// <summary>
        /// Rebuilds both caches from the current Candidate table, discarding what was cached
        /// before.
        /// </summary>
        public async Task SetListOfHash()
        {
            List<Candidate> candidates = await Connection.Table<Candidate>().ToListAsync();
            // Clearing first matters because Dictionary.Add below throws on a CodeCandidat already
            // present.
            CleanListOfHash();
            foreach (Candidate candidat in candidates)            {
                // Each CodeCandidat must be unique in the table, since a repeat makes
                // Dictionary.Add throw an ArgumentException and stops the rebuild partway.
                listOfHash.Add(candidat.PhotoFichierHash);                listOfCandidatPhoto.Add(candidat.CodeCandidat, new Tuple<string, byte[]>(candidat.PhotoFichierHash, candidat.PhotoFichier));
            }
        }
        /// <summary>
        /// Adds or refreshes one candidate in the caches without reading the database; a null
        /// candidate or a null hash leaves both caches unchanged.
        /// </summary>
        public void SetHashOfCandidat(Candidate candidat)
        {
            // Same lazy rebuild as in CheckNeedLoadPhoto, so the method works even after the
            // fields were set to null.
            if (listOfHash == null) {                listOfHash = new List<string>();            }
            if (listOfCandidatPhoto == null) {                listOfCandidatPhoto = new Dictionary<int, Tuple<string, byte[]>>();            }

            if (candidat != null)            {
                if (candidat.PhotoFichierHash != null && candidat.PhotoFichierHash != null)                {
                    // The hash list is kept free of duplicates here, while the dictionary entry is
                    // inserted or overwritten so it always holds the latest hash and bytes for the
                    // code.
                    if (!listOfHash.Contains(candidat.PhotoFichierHash))                    {                        listOfHash.Add(candidat.PhotoFichierHash);                    }
                    // Example: caching code 42 with hash "a" and then again with hash "b" leaves
                    // listOfHash holding both hashes, while the dictionary holds only "b" for 42.
                    if (!listOfCandidatPhoto.ContainsKey(candidat.CodeCandidat)) {                        listOfCandidatPhoto.Add(candidat.CodeCandidat, new Tuple<string, byte[]>(candidat.PhotoFichierHash, candidat.PhotoFichier));                    }
                    else {                        listOfCandidatPhoto[candidat.CodeCandidat] = new Tuple<string, byte[]>(candidat.PhotoFichierHash, candidat.PhotoFichier);                    }
                }            }
        }
        /// <summary>
        /// Assigns new instances instead of calling Clear, so any caller still holding the old
        /// collections keeps their former contents.
        /// </summary>
        public void CleanListOfHash()
        {            listOfHash = new List<string>();            listOfCandidatPhoto = new Dictionary<int, Tuple<string, byte[]>>();
        }

        /// <summary>
        /// Removes the database file; InitializeAsync must be called again before any other method
        /// is used.
        /// </summary>
        public void Delete()
        {
            try
            {
                // The underlying connection is closed and disposed before the file is deleted, so
                // no open handle remains on it.
                Connection.GetConnection().Close();
                Connection.GetConnection().Dispose();
                Connection = null;
                // Forcing a collection and waiting for finalizers lets any unreferenced SQLite
                // handles release the file before deletion.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Clears sqlite-net's pool of cached connections, so a later SQLiteAsyncConnection
                // on the same path opens a new connection instead of reusing the closed one.
                SQLiteAsyncConnection.ResetPool();
                var db = DependencyService.Get<IDBHelper>();
                db.DeleteFile(_dbPath);
            }
            catch (Exception ex)
            {
                // Any failure, including a null Connection from a second Delete, is only logged;
                // the file may then remain on disk and the caller is not told.
                Logger.Log(null, ex);
            }
        }
        /// <summary>
        /// Only stores the path; no connection is opened until InitializeAsync.
        /// </summary>
        public SysaRenDatabase(string dbPath)
        {
            _dbPath = dbPath;
        }

        /// <summary>
        /// Opens or creates the file and ensures every entity table exists; sqlite-net's
        /// CreateTableAsync creates a missing table and adds columns that are new on an existing
        /// one.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                // ReadWrite with Create opens the file, creating it if absent; FullMutex puts the
                // connection in SQLite's serialized threading mode.
                var flags = SQLiteOpenFlags.ReadWrite | //openflags
                  SQLiteOpenFlags.Create |
                  SQLiteOpenFlags.FullMutex;

                Connection = new SQLiteAsyncConnection(_dbPath, flags);

                // Tables are created one at a time, so a failure leaves the earlier ones in place
                // and the later ones missing.
                await Connection.CreateTableAsync<User>();
                await Connection.CreateTableAsync<Session>();
                await Connection.CreateTableAsync<Candidate>();
                await Connection.CreateTableAsync<CandidateTemporaire>();
                await Connection.CreateTableAsync<Epreuve>();
                await Connection.CreateTableAsync<Nationalite>();
                await Connection.CreateTableAsync<Pays>();
                await Connection.CreateTableAsync<Langue>();
                await Connection.CreateTableAsync<AssocCandidateEpreuve>();
                await Connection.CreateTableAsync<AssocCandidateEpreuveTransfert>();
                await Connection.CreateTableAsync<Document>();
                await Connection.CreateTableAsync<Sujet>();
                await Connection.CreateTableAsync<Transfert>();
                await Connection.CreateTableAsync<CandidateTransfert>();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown through the LoginViewModel registered
                // in DependencyService; Connection may already be assigned even though some tables
                // were not created.
                Logger.Log(null, ex);
                var vm = DependencyService.Get<LoginViewModel>();
                vm.Msg = "You must uninstall the App or clear the cache, old datas caused an error";
                vm.MsgIsVisible = true;
            }
        }

        /// <summary>
        /// Same rebuild as SetListOfHash: clears both caches, then loads the hash and bytes of
        /// every stored candidate, with the same duplicate CodeCandidat rule.
        /// </summary>
        async public Task SaveCandidatesPictures(bool temporaire = true)
        {
            var candidates = await Connection.Table<Candidate>().ToListAsync();
            CleanListOfHash();
            {
                foreach (Candidate candidat in candidates)
                {
                    listOfHash.Add(candidat.PhotoFichierHash);
                    listOfCandidatPhoto.Add(candidat.CodeCandidat, new Tuple<string, byte[]>(candidat.PhotoFichierHash, candidat.PhotoFichier));
                }
            }
        }

        /// <summary>
        /// Unfiltered: every subject in the table.
        /// </summary>
        public Task<List<Sujet>> GetSubjectsAsync()
        {
            return Connection.Table<Sujet>().ToListAsync();
        }
        /// <summary>
        /// Looks up by Key and returns the first match, or null when none exists.
        /// </summary>
        public Task<Sujet> GetSubjectAsync(string key)
        {
            return Connection.Table<Sujet>().Where(x => x.Key == key).FirstOrDefaultAsync();
        }
        /// <summary>
        /// Upsert keyed on Key: inserts when no row has that Key, otherwise updates the existing
        /// row; returns sqlite-net's count of affected rows.
        /// </summary>
        public async Task<int> SaveSubjectAsync(Sujet sujet)
        {
            Sujet s = await Connection.Table<Sujet>().Where(x => x.Key == sujet.Key).FirstOrDefaultAsync();
            if (s == null)
            {
                return await Connection.InsertAsync(sujet);
            }
            else
            {
                // The stored Id is copied onto the caller's object so the update targets the
                // existing row and not whatever Id the caller set; the caller's object is changed
                // in place.
                sujet.Id = s.Id;
                return await Connection.UpdateAsync(sujet);
            }
        }


        /// <summary>
        /// The profile checks run in order, so a user with both profiles sees only documents
        /// visible to examiners, and a user with neither sees every document.
        /// </summary>
        public Task<List<Document>> GetAllDocumentsAsync()
        {
            // App.CurrentUser must be set before this call or the property access throws.
            if (App.CurrentUser.ProfilExaminateur)
            {
                return Connection.Table<Document>().Where(x => x.VisibleParExaminateur == true).ToListAsync();
            }
            else if (App.CurrentUser.ProfilSurveillant)
            {
                return Connection.Table<Document>().Where(x => x.VisibleParSurveillant == true).ToListAsync();
            }
            else
            {
                // No visibility filter for a user without either profile.
                return Connection.Table<Document>().ToListAsync();
            }
        }
        /// <summary>
        /// Same profile rules as GetAllDocumentsAsync, restricted to rows whose IsManuel is false.
        /// </summary>
        public Task<List<Document>> GetDocumentsUtilesAsync()
        {
            if (App.CurrentUser.ProfilExaminateur)
            {
                return Connection.Table<Document>().Where(x => x.VisibleParExaminateur == true && x.IsManuel == false).ToListAsync();
            }
            else if (App.CurrentUser.ProfilSurveillant)
            {
                return Connection.Table<Document>().Where(x => x.VisibleParSurveillant == true && x.IsManuel == false).ToListAsync();
            }
            else
            {
                return Connection.Table<Document>().Where(x => x.IsManuel == false).ToListAsync();
            }
        }
        /// <summary>
        /// Unlike the two methods above, a user with both profiles gets every manual regardless of
        /// visibility; example: ProfilExaminateur and ProfilSurveillant both true selects all rows
        /// with IsManuel true.
        /// </summary>
        public Task<List<Document>> GetManuelsAsync()
        {
            if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
            {
                return Connection.Table<Document>().Where(x => x.IsManuel == true ).ToListAsync();
            }
            else if (App.CurrentUser.ProfilExaminateur)
            {
                return Connection.Table<Document>().Where(x => x.VisibleParExaminateur == true && x.IsManuel == true).ToListAsync();
            }
            else if (App.CurrentUser.ProfilSurveillant)
            {
                return Connection.Table<Document>().Where(x => x.VisibleParSurveillant == true && x.IsManuel == true).ToListAsync();
            }
            else
            {
                return Connection.Table<Document>().Where(x => x.IsManuel == true).ToListAsync();
            }
        }



        /// <summary>
        /// InsertOrReplaceAsync replaces a row with the same primary key, so saving a document
        /// again overwrites it entirely.
        /// </summary>
        public Task<int> SaveDocumentAsync(Document document)
        {
            return Connection.InsertOrReplaceAsync(document);
        }


        /// <summary>
        /// Lists every candidate copy kept in the CandidateTransfert table.
        /// </summary>
        public Task<List<CandidateTransfert>> GetAllCandidateTransfertAsync()
        {
            return Connection.Table<CandidateTransfert>().ToListAsync();
        }

        /// <summary>
        /// Stores a snapshot of the candidate in CandidateTransfert, keeping one copy per candidate
        /// Id.
        /// </summary>
        public async Task<int> AddCandidateTransfertAsync(Candidate candidat)
        {
            // The previous copy with the same Id is deleted first, so the InsertAsync below does
            // not meet an existing row for that Id.
            await RemoveCandidateTransfertAsync(candidat.Id);
            // Copies each field and its _IsEdited flag, keeps the candidate's own Id so later
            // lookups by candidate Id find the copy, and stamps the creation time.
            CandidateTransfert candidatTransfert = new CandidateTransfert
            {
                Candidat_IsEdited = candidat.Candidat_IsEdited,
                CodeCandidat = candidat.CodeCandidat,
                CodeCandidat_IsEdited = candidat.CodeCandidat_IsEdited,
                DateNaissance = candidat.DateNaissance,
                DateNaissance_IsEdited = candidat.DateNaissance_IsEdited,
                EtatCivilMisAJour = candidat.EtatCivilMisAJour,
                EtatCivilMisAJour_IsEdited = candidat.EtatCivilMisAJour_IsEdited,
                Id = candidat.Id,
                IdEpreuves = candidat.IdEpreuves,
                IdLangue = candidat.IdLangue,
                IdLangue_IsEdited = candidat.IdLangue_IsEdited,
                IdNationalite = candidat.IdNationalite,
                IdNationalite_IsEdited = candidat.IdNationalite_IsEdited,
                IdPaysNaissance = candidat.IdPaysNaissance,
                IdPaysNaissance_IsEdited = candidat.IdPaysNaissance_IsEdited,
                IdSexe = candidat.IdSexe,
                IdSexe_IsEdited = candidat.IdSexe_IsEdited,
                IdUsers = candidat.IdUsers,
                Mail = candidat.Mail,
                MailObligatoire = candidat.MailObligatoire,
                Mail_IsEdited = candidat.Mail_IsEdited,
                Nom = candidat.Nom,
                Nom_IsEdited = candidat.Nom_IsEdited,
                NumeroIdentite = candidat.NumeroIdentite,
                NumeroIdentite_IsEdited = candidat.NumeroIdentite_IsEdited,
                PhotoDejaSauvegarde = candidat.PhotoDejaSauvegarde,
                PhotoFichier = candidat.PhotoFichier,
                PhotoFichierHash = candidat.PhotoFichierHash,
                PhotoFichier_IsEdited = candidat.PhotoFichier_IsEdited,
                Prenom = candidat.Prenom,
                Prenom_IsEdited = candidat.Prenom_IsEdited,
                DateCreation = DateTime.Now,
            };
            return await Connection.InsertAsync(candidatTransfert);
        }
        /// <summary>
        /// Parameterised query by Id; returns null when no copy exists.
        /// </summary>
        public async Task<CandidateTransfert> GetCandidateTransfertAsync(int id)
        {
            var filteredCandidateTransfert = await Connection.QueryAsync<CandidateTransfert>(
                "SELECT * FROM CandidateTransfert WHERE Id = ?",
                id);
            return filteredCandidateTransfert?.FirstOrDefault();
        }

        /// <summary>
        /// Returns the number of rows deleted, or 0 when no copy with that Id exists.
        /// </summary>
        public async Task<int> RemoveCandidateTransfertAsync(int id)
        {
            CandidateTransfert tr = await GetCandidateTransfertAsync(id);
            if (tr != null)
            {
                return await Connection.DeleteAsync(tr);
            }
            return 0;

        }


        /// <summary>
        /// Unfiltered: every Transfert row, whatever its completion state.
        /// </summary>
        public Task<List<Transfert>> GetAllTransfertAsync()
        {
            return Connection.Table<Transfert>().ToListAsync();
        }
        /// <summary>
        /// Returns the transfers of one candidate for one Epreuve whose IsTransfertCompleted equals
        /// the bound value "0", never null.
        /// </summary>
        public async Task<List<Transfert>> GetTransfertsAsync(int idCandidate, string keyEpreuve)
        {
            var trFiltered = await Connection.QueryAsync<Transfert>(
                "SELECT * FROM Transfert WHERE IdCandidate = ? AND KeyEpreuve = ? AND IsTransfertCompleted = ?",
                idCandidate,
                keyEpreuve,
                "0");
            // An empty list is returned when the query result is null, so callers can iterate
            // without checking.
            if (trFiltered != null)
            {
                return trFiltered;
            }
            return new List<Transfert>();
        }

        public Task<int> AddTransfertAsync(Transfert transfert)
        {
            return Connection.InsertAsync(transfert);
        }
        public Task<int> UpdateTransfertAsync(Transfert transfert)
        {
            return Connection.UpdateAsync(transfert);
        }

        /// <summary>
        /// Deletes only the first AssocCandidateEpreuveTransfert matching the transfer's
        /// IdCandidate and KeyEpreuve and returns 1 or 0; the Transfert row itself is kept.
        /// </summary>
        public async Task<int> RemoveAssocCandidateEpreuveTransfert(Transfert transfert)
        {
            var assFiltered = await Connection.QueryAsync<AssocCandidateEpreuveTransfert>(
                "SELECT * FROM AssocCandidateEpreuveTransfert WHERE IdCandidate = ? AND KeyEpreuve = ?",
                transfert.IdCandidate,
                transfert.KeyEpreuve);
            AssocCandidateEpreuveTransfert ass = assFiltered?.FirstOrDefault();
            if (ass != null)
            {
                return await Connection.DeleteAsync(ass);
            }
            return 0;

        }
        /// <summary>
        /// Deletes one row per call: the matching association copy when one exists, otherwise the
        /// Transfert itself. Example: with one association copy, a first call removes that copy and
        /// a second call removes the Transfert.
        /// </summary>
        public async Task<int> RemoveAssocCandidateEpreuveTransfertOrTransfertAsync(Transfert transfert)
        {
            var assFiltered = await Connection.QueryAsync<AssocCandidateEpreuveTransfert>(
                "SELECT * FROM AssocCandidateEpreuveTransfert WHERE IdCandidate = ? AND KeyEpreuve = ?",
                transfert.IdCandidate,
                transfert.KeyEpreuve);
            AssocCandidateEpreuveTransfert ass = assFiltered?.FirstOrDefault();
            if (ass != null)
            {
                return await Connection.DeleteAsync(ass);
            }
            // Reached only when no association copy matches, so a call never deletes both rows.
            return await Connection.DeleteAsync(transfert);

        }

        /// <summary>
        /// Deletes the first Transfert of the candidate and Epreuve, whether or not it is
        /// completed, and reports nothing back.
        /// </summary>
        public async Task RemoveTransfertAsync(int idCandidat, string keyEpreuve)
        {
            var trFiltered = await Connection.QueryAsync<Transfert>(
                "SELECT * FROM Transfert WHERE IdCandidate = ? AND KeyEpreuve = ?",
                idCandidat,
                keyEpreuve);
            Transfert tr = trFiltered?.FirstOrDefault();
            if (tr != null)
            {
                await Connection.DeleteAsync(tr);
            }

        }
        /// <summary>
        /// Deletes the given row as identified by sqlite-net from its primary key and returns the
        /// affected count.
        /// </summary>
        public async Task<int> RemoveTransfertAsync(Transfert transfert)
        {
            return await Connection.DeleteAsync(transfert);
        }




        /// <summary>
        /// Reference table, returned unfiltered.
        /// </summary>
        public Task<List<Langue>> GetAllLangueAsync()
        {
            return Connection.Table<Langue>().ToListAsync();
        }
        public async Task<Langue> GetLangueAsync(int id)
        {
            var langueFiltered = await Connection.QueryAsync<Langue>(
                "SELECT * FROM Langue WHERE Id = ?",
                id);
            return langueFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Matches Libelle exactly with SQL "=", so case and spacing must agree with the stored
        /// label; the first match wins.
        /// </summary>
        public async Task<Langue> GetLangueAsync(string libelle)
        {
            var langueFiltered = await Connection.QueryAsync<Langue>(
                "SELECT * FROM Langue WHERE Libelle = ?",
                libelle);
            return langueFiltered?.FirstOrDefault();
        }

        /// <summary>
        /// InsertOrReplaceAsync overwrites a row with the same primary key, which lets reference
        /// lists be reloaded without deleting first.
        /// </summary>
        public Task<int> SaveLangueAsync(Langue langue)
        {
            return Connection.InsertOrReplaceAsync(langue);
        }

        public Task<List<Pays>> GetAllPaysAsync()
        {
            return Connection.Table<Pays>().ToListAsync();
        }
        public async Task<Pays> GetPaysAsync(int id)
        {
            var paysFiltered = await Connection.QueryAsync<Pays>(
                "SELECT * FROM Pays WHERE Id = ?",
                id);
            return paysFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Exact label match, first row wins, null when absent.
        /// </summary>
        public async Task<Pays> GetPaysAsync(string libelle)
        {
            var paysFiltered = await Connection.QueryAsync<Pays>(
                "SELECT * FROM Pays WHERE Libelle = ?",
                libelle);
            return paysFiltered?.FirstOrDefault();
        }
        public Task<int> SavePaysAsync(Pays pays)
        {
            return Connection.InsertOrReplaceAsync(pays);
        }

        public Task<List<Nationalite>> GetNationalitesAsync()
        {
            return Connection.Table<Nationalite>().ToListAsync();
        }
        /// <summary>
        /// Lookup by Id; null when absent.
        /// </summary>
        public async Task<Nationalite> GetNationaliteAsync(int id)
        {
            var nationalitéFiltered = await Connection.QueryAsync<Nationalite>(
                "SELECT * FROM Nationalite WHERE Id = ?",
                id);
            return nationalitéFiltered?.FirstOrDefault();
        }

        public Task<int> SaveNationaliteAsync(Nationalite nationalite)
        {
            return Connection.InsertOrReplaceAsync(nationalite);
        }


        /// <summary>
        /// Returns every candidate, not only those linked to the current user; GetCandidatesAsync
        /// applies that filter.
        /// </summary>
        public Task<List<Candidate>> GetAllCandidatesAsync()
        {
            return Connection.Table<Candidate>().ToListAsync();
        }
        /// <summary>
        /// The count helpers below run a COUNT on their table without loading rows.
        /// </summary>
        public Task<int> GetCountCandidatesAsync()
        {
            return Connection.Table<Candidate>().CountAsync();
        }
        public Task<int> GetCountSessionsAsync()
        {
            return Connection.Table<Session>().CountAsync();
        }
        public Task<int> GetCountAssocCandidateEpreuvesAsync()
        {
            return Connection.Table<AssocCandidateEpreuve>().CountAsync();
        }
        public Task<int> GetCountEpreuvesAsync()
        {
            return Connection.Table<Epreuve>().CountAsync();
        }
        public Task<List<AssocCandidateEpreuve>> GetAllAssocCandidateEpreuveAsync()
        {
            return Connection.Table<AssocCandidateEpreuve>().ToListAsync();
        }
        public Task<List<AssocCandidateEpreuveTransfert>> GetAllAssocCandidateEpreuveTransfertAsync()
        {
            return Connection.Table<AssocCandidateEpreuveTransfert>().ToListAsync();
        }
        /// <summary>
        /// IdUsers holds several identifiers in one text column, each between ";", so the value
        /// passed for LIKE keeps those separators.
        /// </summary>
        public async Task<List<Candidate>> GetCandidatesAsync()
        {
            // Example: Identifiant "7" matches a stored IdUsers of ";3;7;" but not ";17;".
            // App.CurrentUser must be set before the call.
            var CandidateFiltered = await Connection.QueryAsync<Candidate>(
                "SELECT * FROM Candidate WHERE IdUsers LIKE ?",
                "%;" + App.CurrentUser.Identifiant + ";%");
            return CandidateFiltered;
        }
        /// <summary>
        /// Lookup by Id; null when absent.
        /// </summary>
        public async Task<Candidate> GetCandidateAsync(int id)
        {
            var candidateFiltered = await Connection.QueryAsync<Candidate>(
                "SELECT * FROM Candidate WHERE Id = ?",
                id);
            return candidateFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Reads the separate CandidateTemporaire table by Id; null when absent.
        /// </summary>
        public async Task<CandidateTemporaire> GetCandidateTemporaireAsync(int id)
        {
            var candidateTemporaireFiltered = await Connection.QueryAsync<CandidateTemporaire>(
                "SELECT * FROM CandidateTemporaire WHERE Id = ?",
                id);
            return candidateTemporaireFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Insert or full overwrite by primary key; returns sqlite-net's affected row count.
        /// </summary>
        public async Task<int> SaveCandidateAsync(Candidate candidat)
        {
            var ret = await Connection.InsertOrReplaceAsync(candidat);
            return ret;
        }
        /// <summary>
        /// Declared async void, so the caller cannot await it or observe its exceptions;
        /// SaveCandidateAsync does the same write and can be awaited.
        /// </summary>
        public async void SaveCandidate(Candidate candidat)
        {
            await Connection.InsertOrReplaceAsync(candidat);
        }
        public Task<int> DeleteCandidateAsync(Candidate candidat)
        {
            return Connection.DeleteAsync(candidat);
        }
        /// <summary>
        /// Deletes every Candidate row; the photo caches are not touched and keep their old entries
        /// until rebuilt.
        /// </summary>
        public Task DeleteAllCandidatesAsync()
        {
            return Connection.DeleteAllAsync<Candidate>();
        }


        /// <summary>
        /// Every session, not only those of the current user.
        /// </summary>
        public Task<List<Session>> GetAllSessionsAsync()
        {
            return Connection.Table<Session>().ToListAsync();
        }
        /// <summary>
        /// Same ";Identifiant;" LIKE pattern as GetCandidatesAsync, so only sessions whose IdUsers
        /// list holds the current user are returned.
        /// </summary>
        public async Task<List<Session>> GetSessionsAsync()
        {
            var sessionFiltered = await Connection.QueryAsync<Session>(
                "SELECT * FROM Session WHERE IdUsers LIKE ?",
                "%;" + App.CurrentUser.Identifiant + ";%");
            return sessionFiltered;
        }
        /// <summary>
        /// Both values keep the ";" separators of the stored lists; the first row wins.
        /// </summary>
        public async Task<Session> GetSessionOfCandidateAsync(string idCandidat)
        {
            var sessionFiltered = await Connection.QueryAsync<Session>(
                "SELECT * FROM Session WHERE IdUsers LIKE ? AND IdCandidates LIKE ?",
                "%;" + App.CurrentUser.Identifiant + ";%", "%;" + idCandidat + ";%");
            return sessionFiltered?.FirstOrDefault();
        }
        public async Task<Session> GetSessionAsync(int id)
        {
            var sessionFiltered = await Connection.QueryAsync<Session>(
                "SELECT * FROM Session WHERE Id = ?",
                id);
            return sessionFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Not filtered by user: returns the first session whose candidate list contains the
        /// candidate Id.
        /// </summary>
        public async Task<Session> GetSessionAsync(Candidate candidat)
        {
            var sessionFiltered = await Connection.QueryAsync<Session>(
                "SELECT * FROM Session WHERE IdCandidates LIKE ?",
                string.Format("%;{0};%", candidat.Id));
            return sessionFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Insert or full overwrite by primary key.
        /// </summary>
        public Task<int> SaveSessionAsync(Session session)
        {
            return Connection.InsertOrReplaceAsync(session);
        }
        public Task<int> DeleteSessionAsync(Session session)
        {
            return Connection.DeleteAsync(session);
        }
        /// <summary>
        /// Deletes every Session row.
        /// </summary>
        public Task DeleteAllSessionsAsync()
        {
            return Connection.DeleteAllAsync<Session>();
        }


        /// <summary>
        /// Exact match on Identifiant; null when no user has that name.
        /// </summary>
        public async Task<User> GetUserAsync(string username)
        {
            var userFiltered = await Connection.QueryAsync<User>(
                "SELECT * FROM User WHERE Identifiant = ?", username);
            return userFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Insert or full overwrite by primary key.
        /// </summary>
        public Task<int> SaveUserAsync(User user)
        {
            return Connection.InsertOrReplaceAsync(user);
        }


        /// <summary>
        /// Unfiltered; GetEpreuvesAsync applies the user and profile rules.
        /// </summary>
        public Task<List<Epreuve>> GetAllEpreuvesAsync()
        {
            return Connection.Table<Epreuve>().ToListAsync();
        }
        /// <summary>
        /// Always restricts to Epreuve rows whose IdUsers holds the current user, then narrows by
        /// profile.
        /// </summary>
        public async Task<List<Epreuve>> GetEpreuvesAsync()
        {
            List<Epreuve> epreuvesFiltered;
            // A user with both profiles gets every Epreuve of theirs, with no visibility check.
            if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
            {
                epreuvesFiltered = await Connection.QueryAsync<Epreuve>(
                    "SELECT * FROM Epreuve WHERE IdUsers LIKE ?",
                    "%;" + App.CurrentUser.Identifiant + ";%");
            }
            else if (App.CurrentUser.ProfilExaminateur)
            {
                // The boolean column is compared with 1 because sqlite-net stores booleans as
                // integers.
                epreuvesFiltered = await Connection.QueryAsync<Epreuve>(
                    "SELECT * FROM Epreuve WHERE IdUsers LIKE ? AND VisibleParExaminateur = ?",
                    "%;" + App.CurrentUser.Identifiant + ";%",
                    1);
            }
            else
            {
                // Taken by surveillants and also by users with neither profile, who therefore see
                // only rows with VisibleParSurveillant set.
                epreuvesFiltered = await Connection.QueryAsync<Epreuve>(
                    "SELECT * FROM Epreuve WHERE IdUsers LIKE ? AND VisibleParSurveillant = ?",
                    "%;" + App.CurrentUser.Identifiant + ";%",
                    1);
            }
            return epreuvesFiltered;
        }
        /// <summary>
        /// Lookup by Key; first row wins, null when absent.
        /// </summary>
        public async Task<Epreuve> GetEpreuveAsync(string key)
        {
            var epreuveFiltered = await Connection.QueryAsync<Epreuve>(
                "SELECT * FROM Epreuve WHERE Key = ?",
                key);
            return epreuveFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Upsert keyed on Key, mirroring SaveSubjectAsync: insert when the Key is new, otherwise
        /// reuse the stored Id and update.
        /// </summary>
        public async Task<int> SaveEpreuveAsync(Epreuve epreuve)
        {
            Epreuve e = await Connection.Table<Epreuve>().Where(x => x.Key == epreuve.Key).FirstOrDefaultAsync();
            if (e == null)
            {
                return await Connection.InsertAsync(epreuve);
            }
            else
            {
                // The caller's object takes the stored Id, so the update rewrites the existing
                // row.
                epreuve.Id = e.Id;
                return await Connection.UpdateAsync(epreuve);
            }
        }
        /// <summary>
        /// Deletes one row; DeleteAllEpreuveAsync below clears the table.
        /// </summary>
        public Task<int> DeleteEpreuveAsync(Epreuve epreuve)
        {
            return Connection.DeleteAsync(epreuve);
        }
        public Task DeleteAllEpreuveAsync()
        {
            return Connection.DeleteAllAsync<Epreuve>();
        }


        public Task<List<AssocCandidateEpreuve>> GetAssocs_Candidate_EpreuveAsync()
        {
            return Connection.Table<AssocCandidateEpreuve>().ToListAsync();
        }

        /// <summary>
        /// The candidate Id and Epreuve Key pair identifies an association; the first matching row
        /// is returned, or null.
        /// </summary>
        public async Task<AssocCandidateEpreuve> GetAssoc_Candidate_EpreuveAsync(int idCandidat, string keyEpreuve)
        {
            var filteredAssoc = await Connection.QueryAsync<AssocCandidateEpreuve>(
                "SELECT * FROM AssocCandidateEpreuve WHERE IdCandidate = ? AND KeyEpreuve = ?",
                idCandidat,
                keyEpreuve);
            return filteredAssoc?.FirstOrDefault();
        }
        /// <summary>
        /// Every association for one Epreuve, across all candidates.
        /// </summary>
        public async Task<List<AssocCandidateEpreuve>> GetAssocs_Candidate_EpreuveAsync(string keyEpreuve)
        {
            var aceFiltered = await Connection.QueryAsync<AssocCandidateEpreuve>(
                "SELECT * FROM AssocCandidateEpreuve WHERE KeyEpreuve = ?",
                keyEpreuve);
            return aceFiltered;
        }

        /// <summary>
        /// Lookup by the association's own Id; null when absent.
        /// </summary>
        public async Task<AssocCandidateEpreuve> GetAssoc_Candidate_EpreuveAsync(int id)
        {
            var aceFiltered = await Connection.QueryAsync<AssocCandidateEpreuve>(
                "SELECT * FROM AssocCandidateEpreuve WHERE Id = ?",
                id);
            return aceFiltered?.FirstOrDefault();
        }

        // recupere les assocCandidateEpreuve d'un candidat
        public async Task<IEnumerable<AssocCandidateEpreuve>> Get_AssocCandidateEpreuveFromIdCandidateAsync(int idCandidate)
        {
            var aceFiltered = await Connection.QueryAsync<AssocCandidateEpreuve>(
                "SELECT * FROM AssocCandidateEpreuve WHERE IdCandidate = ?",
                idCandidate);
            return aceFiltered;
        }

        /// <summary>
        /// Upsert keyed on IdCandidate and KeyEpreuve that merges with the stored row so incoming
        /// null fields do not erase data already captured; returns the affected row count, or 0
        /// when an exception was logged.
        /// </summary>
        public async Task<int> SaveAssoc_Candidate_EpreuveAsync(AssocCandidateEpreuve assoc)
        {
            try
            {
                // The lookup runs inside the try, so a failing query is also logged and yields 0.
                AssocCandidateEpreuve assoToUpdate = await GetAssoc_Candidate_EpreuveAsync(assoc.IdCandidate, assoc.KeyEpreuve);

                if (assoToUpdate == null)
                {
                    Logger.Log(() => "Insertion AssocCandidateEpreuve", null, new Dictionary<string, string> { { "Id Candidate", assoc.IdCandidate.ToString() }, { "Key Epreuve", assoc.KeyEpreuve } });
                    return await Connection.InsertAsync(assoc);
                }
                else
                {
                    // The caller's object is changed in place: it takes the stored Id and, below,
                    // any stored values it lacks.
                    assoc.Id = assoToUpdate.Id;
                    // A transmission date already recorded is kept when the incoming object has
                    // none.
                    if (assoToUpdate.DateTeletransmission != null && assoc.DateTeletransmission == null)
                    {
                        assoc.DateTeletransmission = assoToUpdate.DateTeletransmission;
                    }

                    // A stored signature wins over a missing one: its hash and date come with it,
                    // and BesoinSignature is cleared because a signature already exists.
                    if (assoToUpdate.Emargement != null && assoc.Emargement == null)
                    {
                        assoc.Emargement = assoToUpdate.Emargement;
                        assoc.EmargementHash = assoToUpdate.EmargementHash;
                        assoc.DateOfEmargement = assoToUpdate.DateOfEmargement;
                        assoc.BesoinSignature = false;
                    }
                    // The incoming object is written as is when nothing was recorded orally before
                    // or when it brings its own Oral; example: stored Oral null and incoming null
                    // takes this branch.
                    if (assoToUpdate.Oral == null || assoc.Oral != null)
                    {
                        Logger.Log(() => "Mise à jour AssocCandidateEpreuve sans oral préenregistré", null, new Dictionary<string, string> { { "Id Candidate", assoc.IdCandidate.ToString() }, { "Key Epreuve", assoc.KeyEpreuve } });
                        return await Connection.UpdateAsync(assoc);
                    }
                    // Reached only when a stored Oral exists and the incoming one is null, so the
                    // recording, its hash and its time are preserved.
                    assoc.Oral = assoToUpdate.Oral;
                    assoc.OralHash = assoToUpdate.OralHash;
                    assoc.TimeOfOral = assoToUpdate.TimeOfOral;
                    Logger.Log(() => "Mise à jour AssocCandidateEpreuve avec oral préenregistré", null, new Dictionary<string, string> { { "Id Candidate", assoc.IdCandidate.ToString() }, { "Key Epreuve", assoc.KeyEpreuve } });
                    return await Connection.UpdateAsync(assoc);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the candidate Id and Epreuve Key and then swallowed.
                Logger.Log(null, ex, new Dictionary<string, string> { { "Id Candidate", assoc.IdCandidate.ToString() }, { "Key Epreuve", assoc.KeyEpreuve } });
            }

            return 0;
        }

        /// <summary>
        /// Looks up the transfer copy of an association by candidate Id and Epreuve Key; null when
        /// absent.
        /// </summary>
        public async Task<AssocCandidateEpreuveTransfert> GetAssoc_Candidate_EpreuveTransferAsync(int idCandidate, string keyEpreuve)
        {
            var acetFiltered = await Connection.QueryAsync<AssocCandidateEpreuveTransfert>(
                "SELECT * FROM AssocCandidateEpreuveTransfert WHERE IdCandidate = ? AND KeyEpreuve = ?",
                idCandidate,
                keyEpreuve);
            return acetFiltered?.FirstOrDefault();
        }
        /// <summary>
        /// Writes a transfer copy of an association into AssocCandidateEpreuveTransfert with the
        /// same merge rules as SaveAssoc_Candidate_EpreuveAsync, but without logging or catching
        /// exceptions.
        /// </summary>
        public async Task<int> SaveAssoc_Candidate_EpreuveTransfertAsync(AssocCandidateEpreuve assoc)
        {

            // Field-by-field copy stamped with the current time; the Id starts as the
            // association's Id and is replaced below when a copy already exists.
            AssocCandidateEpreuveTransfert assocTransfert = new AssocCandidateEpreuveTransfert
            {
                BesoinPhoto = assoc.BesoinPhoto,
                BesoinSignature = assoc.BesoinSignature,
                CodeCandidat = assoc.CodeCandidat,
                DateCreation = DateTime.Now,
                DateOfEmargement = assoc.DateOfEmargement,
                DateOfOral = assoc.DateOfOral,
                DateTeletransmission = assoc.DateTeletransmission,
                Emargement = assoc.Emargement,
                EmargementHash = assoc.EmargementHash,
                EpreuveEnded = assoc.EpreuveEnded,
                ErrorMessage = assoc.ErrorMessage,
                Id = assoc.Id,
                IdCandidate = assoc.IdCandidate,
                KeyEpreuve = assoc.KeyEpreuve,
                NeedPassageOral = assoc.NeedPassageOral,
                NiveauTache1 = assoc.NiveauTache1,
                NiveauTache2 = assoc.NiveauTache2,
                NiveauTache3 = assoc.NiveauTache3,
                Oral = assoc.Oral,
                OralHash = assoc.OralHash,
                Sujet = assoc.Sujet,
                SujetTache2 = assoc.SujetTache2,
                SujetTache3 = assoc.SujetTache3,
                TimeOfOral = assoc.TimeOfOral
            };

            // The existing copy is found by IdCandidate and KeyEpreuve, not by Id.
            AssocCandidateEpreuveTransfert assoToUpdate = await GetAssoc_Candidate_EpreuveTransferAsync(assocTransfert.IdCandidate, assocTransfert.KeyEpreuve);

            if (assoToUpdate == null)
            {
                return await Connection.InsertAsync(assocTransfert);
            }
            else
            {
                // The stored copy's Id is used so the update rewrites that row.
                assocTransfert.Id = assoToUpdate.Id;
                if (assoToUpdate.DateTeletransmission != null && assocTransfert.DateTeletransmission == null)
                {
                    assocTransfert.DateTeletransmission = assoToUpdate.DateTeletransmission;
                }

                if (assoToUpdate.Emargement != null && assocTransfert.Emargement == null)
                {
                    assocTransfert.Emargement = assoToUpdate.Emargement;
                    assocTransfert.EmargementHash = assoToUpdate.EmargementHash;
                    assocTransfert.DateOfEmargement = assoToUpdate.DateOfEmargement;
                    assocTransfert.BesoinSignature = false;
                }
                // The same oral rule applies: the stored oral is kept only when the new copy has
                // none.
                if (assoToUpdate.Oral == null || assocTransfert.Oral != null)
                {
                    return await Connection.UpdateAsync(assocTransfert);
                }
                assocTransfert.Oral = assoToUpdate.Oral;
                assocTransfert.OralHash = assoToUpdate.OralHash;
                assocTransfert.TimeOfOral = assoToUpdate.TimeOfOral;
                return await Connection.UpdateAsync(assocTransfert);
            }
        }
        /// <summary>
        /// Plain UpdateAsync without lookup or merge, so null fields on the object overwrite stored
        /// values; the row must already exist for the update to change anything.
        /// </summary>
        public async Task<int> ForceSaveAssoc_Candidate_EpreuveAsync(AssocCandidateEpreuve assoc)
        {
            return await Connection.UpdateAsync(assoc);
        }
        /// <summary>
        /// Same merge as SaveAssoc_Candidate_EpreuveAsync but returns nothing and neither logs nor
        /// catches errors.
        /// </summary>
        public async Task SaveAssoc_Candidate_Epreuve(AssocCandidateEpreuve assoc)
        {
            AssocCandidateEpreuve assoToUpdate = await GetAssoc_Candidate_EpreuveAsync(assoc.IdCandidate, assoc.KeyEpreuve);
            // When no row matches, the association is inserted and the merge block below is
            // skipped, because assoToUpdate stays null.
            if (assoToUpdate == null)
            {
                await Connection.InsertAsync(assoc);
            }

            if (assoToUpdate != null)
            {
                assoc.Id = assoToUpdate.Id;
                if (assoToUpdate.DateTeletransmission != null && assoc.DateTeletransmission == null)
                {
                    assoc.DateTeletransmission = assoToUpdate.DateTeletransmission;
                }

                if (assoToUpdate.Emargement != null && assoc.Emargement == null)
                {
                    assoc.Emargement = assoToUpdate.Emargement;
                    assoc.EmargementHash = assoToUpdate.EmargementHash;
                    assoc.DateOfEmargement = assoToUpdate.DateOfEmargement;
                    assoc.BesoinSignature = false;
                }
                if (assoToUpdate.Oral == null || assoc.Oral != null)
                {
                    await Connection.UpdateAsync(assoc);
                    return;
                }
                assoc.Oral = assoToUpdate.Oral;
                assoc.OralHash = assoToUpdate.OralHash;
                assoc.TimeOfOral = assoToUpdate.TimeOfOral;
                await Connection.UpdateAsync(assoc);
            }
        }

        /// <summary>
        /// Empties CandidateTransfert by deleting its rows one at a time, each delete awaited
        /// before the next.
        /// </summary>
        public async Task Clean_CandidateTransfert()
        {
            var list = await Connection.Table<CandidateTransfert>().ToListAsync();
            foreach (CandidateTransfert candidat in list)            {
                await Connection.DeleteAsync(candidat);
            }
        }
        public Task<int> DeleteAssoc_Candidate_EpreuveAsync(AssocCandidateEpreuve assoc)
        {
            return Connection.DeleteAsync(assoc);
        }
        public Task DeleteAllAssocCandidateEpreuveAsync()
        {
            return Connection.DeleteAllAsync<AssocCandidateEpreuve>();
        }


        /// <summary>
        /// Builds a text dump of the main tables for logging through App.Database rather than this
        /// instance, one section per table and one GetLogString line per row.
        /// </summary>
        internal static async Task<string> GetDataBaseLogString()
        {
            var fileText = "Database\n--------\n";
            // Candidates are listed unfiltered, while the document section below goes through
            // GetAllDocumentsAsync and so depends on the current user's profile.
            var candidats = await App.Database.GetAllCandidatesAsync();
            fileText += "Candidats:\n";
            foreach (Candidate candidate in candidats)
            {
                fileText += candidate.GetLogString() + "\n";
            }

            var sessions = await App.Database.GetAllSessionsAsync();
            fileText += "\nSessions:\n";
            foreach (Session session in sessions)
            {
                fileText += session.GetLogString() + "\n";
            }

            var epreuves = await App.Database.GetAllEpreuvesAsync();
            fileText += "\nEpreuves:\n";
            foreach (Epreuve epreuve in epreuves)
            {
                fileText += epreuve.GetLogString() + "\n";
            }

            var sujets = await App.Database.GetSubjectsAsync();
            fileText += "\nSujets:\n";
            foreach (Sujet sujet in sujets)
            {
                fileText += sujet.GetLogString() + "\n";
            }
            
            // The section header is appended before the query, so it stays in the text even when
            // the table has no rows.
            fileText += "\nTransferts:\n";
            var transferts = await App.Database.GetAllTransfertAsync();
            foreach (Transfert transfert in transferts)
            {
                fileText += transfert.GetLogString() + "\n";
            }

            fileText += "\nDocuments:\n";
            var documents = await App.Database.GetAllDocumentsAsync();
            foreach (Document document in documents)
            {
                fileText += document.GetLogString() + "\n";
            }

            fileText += "\nAssocCandidateEpreuves:\n";
            var assocs = await App.Database.GetAllAssocCandidateEpreuveAsync();

            foreach (AssocCandidateEpreuve assoc in assocs)
            {
                fileText += assoc.GetLogString() + "\n";
            }

            // Strings are joined by repeated concatenation, so the cost grows with the total
            // number of rows dumped.
            return fileText;
        }
    }
}
