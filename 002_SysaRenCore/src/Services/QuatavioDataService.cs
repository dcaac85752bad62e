/*
 * Synchronises exam data between the device's local database and the web services through a lazily
 * created singleton. Outbound, SendTransfertsAsync refreshes the session token and pushes each
 * stored Transfert through SendTransfertAsync. That method checks the user's rights, finds the
 * matching candidate/épreuve association, calls the teletransmission service and records a
 * success, a network wait or the server's error on both the transfert and the association.
 * Inbound, InitializeDataAsync merges the device's local progress, pending candidate edits and
 * photos into a downloaded Data object, adds reference lists and subjects, then replaces the local
 * tables in one transaction. State is shared through App (CurrentUser, Jeton, Database,
 * SyncInProgress) and Settings, so a token obtained by TryConnectAsync is used by every later web
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SysaRen.Core.Entities;
using SysaRen.Core.Helpers;
using SysaRen.Core.Models;
using SysaRen.Core.Resources;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.Services.Managers;
using Xamarin.Forms;
using SysaRen.Core.Views.Common;
using SysaRen.Core.Configuration;

namespace SysaRen.Core.Services
{
    public class QuatavioDataService
    {
        private readonly ILoginManager _loginManager;
        /// <summary>
        /// Backing field for Instance, created on first access and reused afterwards.
        /// </summary>
        private static QuatavioDataService _instance;
        /// <summary>
        /// Static, yet assigned in the private constructor, so it is only set once Instance has
        /// been read at least once.
        /// </summary>
        private static ILog _logger;
        private readonly BaseViewModel _baseViewModel;
        /// <summary>
        /// Resolved once from the DependencyService; SendTransfertAsync reads it for every send.
        /// </summary>
        private ITeletransmissionService _teletransmissionService;

        /// <summary>
        /// Lazy singleton: the constructor, and so every DependencyService lookup, runs on the
        /// first read of this property.
        /// </summary>
        public static QuatavioDataService Instance => _instance ??= new QuatavioDataService();

        /// <summary>
        /// Raised at the end of every SendTransfertAsync call that completes, whether the item was
        /// sent, refused or flagged, so listeners can refresh queued counts.
        /// </summary>
        public event EventHandler TransmissionFinished;

        /// <summary>
        /// Set to true by InitializePhotosAsync only after the photo hash list has been rebuilt
        /// while the user is still logged in.
        /// </summary>
        public bool PhotoIsLoaded { get; set; }

        private QuatavioDataService()
        {
            _loginManager = DependencyService.Get<ILoginManager>();
            _teletransmissionService = DependencyService.Get<ITeletransmissionService>();
            _logger = DependencyService.Get<ILog>();
            _baseViewModel = new BaseViewModel();
        }

        internal async Task SendTransfertsAsync()
        {
            // The whole pass is skipped while another sync runs or App.IsInEo is true, so two
            // passes never overlap through this method.
            if(!App.SyncInProgress && !App.IsInEo)
            {
                try
                {
                // The token is refreshed once here for the whole batch, and each transfert is then
                // sent with mustUpdateToken false so SendTransfertAsync does not reconnect per
                // item. Sending happens only when the current page is not one of the login or
                // splash pages, one item at a time, each awaited before the next.
                App.SyncInProgress = true;

                // On réactualise le JETON au cas où il a expiré
                if (!string.IsNullOrEmpty(App.CurrentUser.Password))
                {
                    // The stored password is decrypted only for this reconnection; an empty stored
                    // password skips the refresh and keeps the current App.Jeton.
                    var newJeton = await TryConnectAsync(App.CurrentUser.Identifiant, Cryptos.Decrypt(App.CurrentUser.Password, "abcd"));
                    // A null token means TryConnectAsync caught a failure; the batch still
                    // proceeds with the previous App.Jeton, and unlike SendTransfertAsync no error
                    // is written on any transfert.
                    if(newJeton != null)
                    {
                        App.Jeton = newJeton;
                        // Persisting to Settings keeps the refreshed token available beyond this
                        // in-memory App state.
                        Settings.Jeton = App.Jeton;
                    }
                }

                // on désactive les transferts pendant la connexion.
                if (App.NavPage.CurrentPage.GetType() != typeof(LoginPage) && App.NavPage.CurrentPage.GetType() != typeof(SplashScreenPage) && App.NavPage.CurrentPage.GetType() != typeof(LoginPageT))
                {
                    // On récupère les transferts en cours.
                    var transferts = await App.Database.GetAllTransfertAsync();

                    // S'il y a des transferts à lancer.
                    if (transferts.Count > 0)
                    {
                        //On charge la liste d'association pour le moment ou l'on en a besoin
                        //Pour l'instant je la récupere pour chaque candidat
                        var listeAssociation = await App.Database.GetAllAssocCandidateEpreuveAsync();

                        //Pour chaque transfert on va essayer de tele transmettre la synchro
                        foreach (var transfert in transferts)
                        {
                            //on attend l'envoi et la récup du résultat
                            await SendTransfertAsync(transfert, mustUpdateToken: false);
                        }
                    }
                }
                }
                catch (Exception exc)
                {
                    // An exception from any step, including one escaping a single
                    // SendTransfertAsync, ends the pass here; transferts not yet reached wait for
                    // the next call.
                    _logger.Log(exception: exc);
                    Console.WriteLine($"Switch to online Synchro FAILED !");
                }
                finally
                {
                    // Resetting in finally reopens the guard after failures too; without it every
                    // later call would be skipped.
                    App.SyncInProgress = false;
                }
            }
        }

        /// <summary>
        /// Sends one transfert and always ends by saving it and raising TransmissionFinished.
        /// Outcomes: rights refused, association missing, already transmitted, sent, waiting for
        /// network, or server error. Each outcome leaves its result in ErreurTransfert and the
        /// flags.
        /// </summary>
        internal async Task SendTransfertAsync(Transfert transfert, bool mustUpdateToken = true)
        {
            _logger.Log(() => "Télétransmission d'une épreuve - Start", properties: new Dictionary<string, string> { { "Id Candidate", transfert?.IdCandidate.ToString() }, { "Key Epreuve", transfert?.KeyEpreuve } });

            // Rights rule shared with GetUserQueuedTransferts: a centre-manager profile may send
            // any transfert, other users only those whose Identifiant equals their own.
            if (App.CurrentUser.ProfilGestionnaireCentre || (App.CurrentUser.Identifiant == transfert.Identifiant))
            {
                // Callers that already refreshed the token, such as the batch in
                // SendTransfertsAsync, pass false to avoid a second login.
                if (mustUpdateToken && !string.IsNullOrEmpty(App.CurrentUser.Password))
                {
                    // On réactualise le JETON au cas où il a expiré
                    var newJeton = await TryConnectAsync(App.CurrentUser.Identifiant, Cryptos.Decrypt(App.CurrentUser.Password, "abcd"));
                    if (newJeton != null)
                    {
                        App.Jeton = newJeton;
                        Settings.Jeton = App.Jeton;
                    }
                    else
                    {
                        // Processing continues with the old token after this error. A later
                        // success replaces the message (null or the server's message), a server
                        // error overwrites it, and a network wait leaves it in place.
                        transfert.ErreurTransfert = Resources.Resources.TransfertErrorNewToken;
                    }
                }

                // 1ERE étape : On récupère l'association candidat/épreuve correspondante
                var association = await App.Database.GetAssoc_Candidate_EpreuveAsync(transfert.IdCandidate, transfert.KeyEpreuve);
                // The association is looked up by candidate id and épreuve key; without it nothing
                // is sent and the transfert keeps only this error.
                if (association == null)
                {
                    transfert.ErreurTransfert = Resources.Resources.TransfertErrorMissingAssociation;
                    _logger.Log(exception: new Exception($"Télétransmission épreuve, {Resources.Resources.TransfertErrorMissingAssociation}"), properties: new Dictionary<string, string> { { "IdCandidate", transfert?.IdCandidate.ToString() }, { "KeyEpreuve", transfert?.KeyEpreuve } });
                }
                // Si l'erreur est due à une télétransmission déjà effectuée, on change le message d'erreur au transfert
                else if (association.ErrorMessage != null && association.ErrorMessage.Contains(Constants.TeletransmissionAlreadyDone))
                {
                    // An association already flagged by the server as transmitted is not sent
                    // again; its message is copied to the transfert so the user sees why.
                    transfert.ErreurTransfert = association.ErrorMessage;
                    _logger.Log(exception: new Exception(association.ErrorMessage), properties: new Dictionary<string, string> { { "IdCandidate", transfert?.IdCandidate.ToString() }, { "KeyEpreuve", transfert?.KeyEpreuve } });
                }
                else
                {
                    _logger.Log(() => "Télétransmission épreuve, association entre l'épreuve et le candidat retrouvée.", properties: new Dictionary<string, string> { { "Id Candidate", transfert?.IdCandidate.ToString() }, { "Key Epreuve", transfert?.KeyEpreuve } });
                    // 2EME étape : On essaie de remonter l'oral s'il y en a un
                    // On essaie d'envoyer au WS. Occasion de s'assurer si on a bien une connexion Internet
                    var resultTeleTransmissionCandidatEpreuve = await _teletransmissionService.TeletransmissionCandidatEpreuve(transfert, App.Jeton);
                    // Cleared as soon as the service returns, whatever the result, including a
                    // null one.
                    transfert.IsWaitingForSynchro = false;
                    
                    // If success
                    if (resultTeleTransmissionCandidatEpreuve != null && (resultTeleTransmissionCandidatEpreuve.Success || resultTeleTransmissionCandidatEpreuve.AlreadyTransmitted))
                    {
                        // On supprime le photo ou signature du candidat car elle a été télétransmise.
                        var nombreEntreeSupprimeCandidateTransfert = await App.Database.RemoveCandidateTransfertAsync(transfert.IdCandidate);

                        // Local time of success; InitializeAssociationsAsync later keeps this
                        // local value unless the server's EpreuveEnded disagrees.
                        association.DateTeletransmission = DateTime.Now;
                        var nombreEnregSaveAssoc = await App.Database.SaveAssoc_Candidate_EpreuveAsync(association);

                        // Removes the association's pending-transfer copy, which is no longer
                        // needed once the server has the data.
                        var nombreEntrreeRemoved = await App.Database.RemoveAssocCandidateEpreuveTransfert(transfert);
                        // A transfert already sent keeps its first sending date; the server's refusal of a second sending is shown.
                        transfert.TransfertCompletionDate = transfert.IsTransfertCompleted ? transfert.TransfertCompletionDate : DateTime.Now;
                        // A completed transfert is not returned by GetAllQueuedTransferts and
                        // becomes eligible for PurgeTransfertsAsync after the retention period.
                        transfert.IsTransfertCompleted = true;
                        transfert.IsWaitingForConnexion = false;
                        // A plain success clears any earlier error, such as a token-refresh
                        // message; an already-transmitted reply keeps the server's message for
                        // display.
                        transfert.ErreurTransfert = resultTeleTransmissionCandidatEpreuve.AlreadyTransmitted ? resultTeleTransmissionCandidatEpreuve.Message : null;
                        var nombreEntreeDeleteTransfert = await App.Database.UpdateTransfertAsync(transfert);
                        // The row counts from each database step are logged together to help trace
                        // partial updates.
                        _logger.Log(() => "Télétransmission de l'épreuve réussie", properties: new Dictionary<string, string> { { "Id Candidate", transfert?.IdCandidate.ToString() }, { "Key Epreuve", transfert?.KeyEpreuve }, { "RemoveCandidateTransfertAsync entries removed", nombreEntreeSupprimeCandidateTransfert.ToString()}, { "SaveAssoc_Candidate_EpreuveAsync entries", nombreEnregSaveAssoc.ToString() }, { "RemoveAssocCandidateEpreuveTransfert entries removed", nombreEntrreeRemoved.ToString() }, { "UpdateTransfertAsync entries", nombreEntreeDeleteTransfert.ToString()} });
                    }
                    // Pas envoyé
                    else
                    {
                        // S'il s'agit d'une erreur de connexion, alors on ne notifie pas l'association mais on surveille la connexion réseau
                        if (resultTeleTransmissionCandidatEpreuve?.NoConnection == true)
                        {
                            // A connection failure only sets the waiting flag and does not touch
                            // ErrorMessage, so the item stays retryable once the network is back.
                            association.IsWaitingForConnection = transfert.IsWaitingForConnexion = true;
                        }
                        // S'il s'agit d'une erreur sur le transfert
                        else
                        {
                            // Also reached when the service returned null, since a null
                            // NoConnection is not true; then both messages become null, which
                            // clears any earlier association error.
                            transfert.ErreurTransfert = association.ErrorMessage = resultTeleTransmissionCandidatEpreuve?.Message;
                        }

                        // The association is written to both its transfer table and its main table
                        // so both copies carry the same waiting flag or error.
                        await App.Database.SaveAssoc_Candidate_EpreuveTransfertAsync(association);
                        await App.Database.SaveAssoc_Candidate_EpreuveAsync(association);
                        // The transfert is saved again at the end of the method, so its state is
                        // stored whatever branch ran.
                        await App.Database.UpdateTransfertAsync(transfert);
                    }
                }
            }
            else
            {
                // Nothing is sent; the message is stored by the save that follows this branch.
                transfert.ErreurTransfert = Resources.Resources.TransfertErrorAccountRights;
                _logger.Log(exception: new Exception(Resources.Resources.TransfertErrorAccountRights), properties: new Dictionary<string, string> { { "IsGestionnaire ?", App.CurrentUser?.ProfilGestionnaireCentre.ToString() }, { "Transfert Identifiant", transfert?.Identifiant }, 
                { "Id Candidate", transfert?.IdCandidate.ToString() }, { "Key Epreuve", transfert?.KeyEpreuve } });
            }

            // Runs on every path, so errors set in the rights or association branches are
            // persisted even though those branches do not save themselves.
            await App.Database.UpdateTransfertAsync(transfert);

            // Raised even when nothing was sent, but not if an exception escaped one of the
            // awaited calls above.
            TransmissionFinished?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Purging first means the returned list already excludes completed transferts older than
        /// the retention period.
        /// </summary>
        internal async Task<IEnumerable<Transfert>> PurgeAndGetTransfertsAsync()
        {
            // Before sending Transfert to Ws, we check if in Database we don't have old transfert to send
            await PurgeTransfertsAsync();

            return await App.Database.GetAllTransfertAsync();
        }

        internal async Task PurgeTransfertsAsync()
        {
            var transferts = await App.Database.GetAllTransfertAsync();
            // Only completed transferts whose completion date is older than now minus the
            // retention period are removed. With a 7-day period, one completed on day 1 at 10:00
            // is removed by the first purge after day 8 at 10:00. Transferts that never completed
            // are kept regardless of age.
            var transfertsToRemove = transferts.Where(t => t.IsTransfertCompleted && t.TransfertCompletionDate < DateTime.Now.AddDays(-Config.AppConfig.TransfertRetentionPeriodInDays));

            foreach (var transfert in transfertsToRemove)
            {
                // Each removal is awaited in turn; the returned count is not used.
                var numberOfEntriesRemoved = await App.Database.RemoveTransfertAsync(transfert);
            }
        }

        /// <summary>
        /// Returns every transfert not yet completed, whoever owns it.
        /// </summary>
        internal async Task<IEnumerable<Transfert>> GetAllQueuedTransferts()
        {
            var transferts = await App.Database.GetAllTransfertAsync();
            // A null or empty table, or no logged-in user, gives an empty list instead of null, so
            // callers can enumerate without checks.
            if (transferts != null && transferts.Any() && App.CurrentUser != null)
            {
                // The filter is lazy over the loaded list and is evaluated each time the result is
                // enumerated.
                return transferts.Where(t => !t.IsTransfertCompleted);
            }

            return new List<Transfert>();
        }

        internal async Task<List<Transfert>> GetQueuedTransferts(int idCandidate, string keyEpreuve)
        {
            // Unlike GetAllQueuedTransferts, applies no completion or user filter of its own; the
            // result is whatever GetTransfertsAsync returns for that candidate and épreuve.
            return await App.Database.GetTransfertsAsync(idCandidate, keyEpreuve);
        }

        internal async Task<IEnumerable<Transfert>> GetUserQueuedTransferts()
        {
            var transferts = await GetAllQueuedTransferts();
            if (transferts != null && transferts.Any() && App.CurrentUser != null)
            {
                // Same rights rule as SendTransfertAsync, so this lists exactly the pending items
                // the current user would be allowed to send.
                return transferts.Where(t => App.CurrentUser.ProfilGestionnaireCentre || App.CurrentUser.Identifiant == t.Identifiant);
            }

            return new List<Transfert>();
        }

        internal async Task<int> GetUserQueuedTransfertsCount()
        {
            var transferts = await GetUserQueuedTransferts();

            // Counting enumerates the lazy filters from both GetAllQueuedTransferts and
            // GetUserQueuedTransferts.
            return transferts.Count();
        }

        /// <summary>
        /// Turns any login failure into a null token after logging it, so callers only test for
        /// null and never handle exceptions.
        /// </summary>
        internal async Task<string> TryConnectAsync(string login, string password)
        {
            string token;

            try
            {
                token = await _loginManager.ConnectAsync(login, password);
            }
            catch (Exception e)
            {
                _logger.Log(exception: e);
                token = null;
            }

            return token;
        }

        /// <summary>
        /// Order matters: sessions, épreuves (with their subjects), associations and candidates
        /// (with photos) are merged in memory first, and the reference lists are fetched next. Only
        /// then does the transaction replace the tables. An exception before the transaction leaves
        /// the existing tables untouched.
        /// </summary>
        public async Task InitializeDataAsync(Data data)
        {
            //Init du profile
            InitializeSessionsAsync(data);

            //init des epreuves
            await InitializeEpreuvesAsync(data);

            //init des assoc
            await InitializeAssociationsAsync(data);

            //init des candidats
            var candidateTransfertsToDelete = await InitializeCandidatesAsync(data);

            // Each reference list comes back as an empty list when the web service returns null,
            // so the transaction below then empties that table.
            var nationalites = await InitializeNationalitesAsync();

            var pays = await InitializePaysAsync();

            var langues = await InitializeLanguesAsync();
            
            
            // Deletes and inserts share one SQLite transaction, so a failure inside it rolls
            // everything back rather than leaving half-replaced tables.
            await App.Database.Connection.RunInTransactionAsync(transaction =>
            {
                transaction.DeleteAll<Nationalite>();
                transaction.DeleteAll<Pays>();
                transaction.DeleteAll<Langue>();
                transaction.DeleteAll<Session>();
                transaction.DeleteAll<Epreuve>();
                transaction.DeleteAll<Candidate>();
                // Local associations absent from the server's list disappear here, since only the
                // merged server list is reinserted.
                transaction.DeleteAll<AssocCandidateEpreuve>();
                transaction.DeleteAll<Sujet>();

                transaction.InsertAll(nationalites, true);
                transaction.InsertAll(pays, true);
                transaction.InsertAll(langues, true);
                transaction.InsertAll(data.ListSession, true);
                transaction.InsertAll(data.ListEpreuves, true);
                transaction.InsertAll(data.ListCandidate, true);
                transaction.InsertAll(data.ListAssocCandidateEpreuve, true);
                // ListSujets was rebuilt by InitializeSujetsAsync when épreuves were present, so
                // subjects match the épreuves kept after deduplication.
                transaction.InsertAll(data.ListSujets, true);

                // CandidateTransfert rows older than 90 days, collected by
                // InitializeCandidatesAsync, are removed in the same transaction.
                foreach (var candidateTransfertToDelete in candidateTransfertsToDelete)
                {
                    transaction.Delete(candidateTransfertToDelete);
                }

                // Cleared only when the transaction body runs to this point.
                App.NeedToMajData = false;
                Console.WriteLine("Login Synchro Ended !");
            });

            // Stored in UTC after the commit, together with the user name, so the recorded sync
            // refers to the data actually written.
            await Settings.SetLastSynchroAsync(DateTime.UtcNow);
            await Settings.SetUsernameLastSynchroAsync(Settings.Username);
        }

        private async Task<List<Nationalite>> InitializeNationalitesAsync()
        {
            List<Nationalite> nationalitesFromWs = await _loginManager.GetNationaliteListe(App.Jeton);
            var nationalitesToAdd = new List<Nationalite>();
            if (nationalitesFromWs != null)
            {
                foreach (var nationalite in nationalitesFromWs)
                {
                    // Capitalisation keeps the first character as received and lowercases the rest
                    // with the current culture, for example "FRANÇAISE" becomes "Française". Each
                    // Libelle must be non-null and at least one character long, otherwise
                    // Substring throws.
                    nationalitesToAdd.Add(new Nationalite
                    {
                        Id = nationalite.Id,
                        Libelle = nationalite.Libelle.Substring(0, 1) + nationalite.Libelle.Substring(1).ToLower()
                    });
                }
            }
            return nationalitesToAdd;
        }

        private async Task<List<Pays>> InitializePaysAsync()
        {
            List<Pays> paysFromWs = await _loginManager.GetPaysListe(App.Jeton);
            var paysToAdd = new List<Pays>();
            if (paysFromWs != null)
            {
                foreach (var pays in paysFromWs)
                {
                    // Same capitalisation rule as the nationalities, for example "ESPAGNE" becomes
                    // "Espagne".
                    paysToAdd.Add(new Pays
                    {
                        Id = pays.Id,
                        Libelle = pays.Libelle.Substring(0, 1) + pays.Libelle.Substring(1).ToLower()
                    });
                }
            }
            return paysToAdd;
        }

        private async Task<List<Models.Langue>> InitializeLanguesAsync()
        {
            List<Models.Langue> langueFromWs = await _loginManager.GetLangueListe(App.Jeton);
            var langueToAdd = new List<Models.Langue>();
            if (langueFromWs != null)
            {
                foreach (var langue in langueFromWs)
                {
                    // Same capitalisation rule as the nationalities and countries.
                    langueToAdd.Add(new Models.Langue
                    {
                        Id = langue.Id,
                        Libelle = langue.Libelle.Substring(0, 1) + langue.Libelle.Substring(1).ToLower()
                    });
                }
            }
            return langueToAdd;
        }

        /// <summary>
        /// Runs synchronously despite its name; InitializeDataAsync calls it without await.
        /// </summary>
        private void InitializeSessionsAsync(Data data)
        {
            if(data?.ListSession != null)
            {
                var sessionsToAdd = new List<Session>();
                foreach (var session in data.ListSession)
                {
                    // IdUsers holds the user identifier wrapped in semicolons, for example "u42"
                    // becomes ";u42;"; the same form is written on épreuves and candidates.
                    session.IdUsers = ";" + App.CurrentUser.Identifiant + ";";
                    sessionsToAdd.Add(session);
                }
                data.ListSession = sessionsToAdd;
            }
            
        }

        private async Task InitializeEpreuvesAsync(Data data)
        {
            if (data?.ListEpreuves != null)
            {
                var epreuvesToAdd = new List<Epreuve>();
                // Ids are assigned from 1 in received order, before duplicates are removed.
                int cpt = 1;
                foreach (var epreuve in data.ListEpreuves)
                {
                    epreuve.Id = cpt;
                    epreuve.YesForAllPhoto = false;
                    epreuve.NoForAllPhoto = false;
                    epreuve.IdUsers = ";" + App.CurrentUser.Identifiant + ";";
                    epreuvesToAdd.Add(epreuve);
                    cpt++;
                }

                //Because SKEY doesn't work on Prod, sometimes we have some duplicate, wo delete duplicate
                epreuvesToAdd = epreuvesToAdd.GroupBy(new Func<Epreuve, string>(e => e.Key)).Select(e => e.FirstOrDefault()).ToList();

                data.ListEpreuves = epreuvesToAdd;

                // Subjects are fetched only after deduplication, from the épreuves that remain.
                await InitializeSujetsAsync(data);
            }
        }

        private async Task InitializeSujetsAsync(Data data)
        {
            if (data?.ListEpreuves != null)
            {
                // Only épreuves with TraitementEpreuveOraleo set contribute subjects.
                List<Epreuve> epreuves = data.ListEpreuves.Where(x => x.TraitementEpreuveOraleo).ToList();
                List<Sujet> sujetsToAdd = new();
                List<string> listOfIdProcessed = new();
                foreach (var eo in epreuves)
                {
                    // Empty subject ids are skipped and each distinct id is requested once. Three
                    // épreuves sharing subject "S1" cause a single GetSujetEO call.
                    if (string.IsNullOrEmpty(eo.Sujet) || listOfIdProcessed.Contains(eo.Sujet))
                        continue;

                    listOfIdProcessed.Add(eo.Sujet);
                    var sujetFromWs = await _loginManager.GetSujetEO(eo.Sujet, App.Jeton);
                    // A subject the web service returns as null is left out of ListSujets without
                    // raising an error.
                    if (sujetFromWs != null)
                    {
                        sujetsToAdd.Add(sujetFromWs);
                    }
                }
                // Replaced even when empty, in which case the transaction deletes all subjects and
                // inserts none.
                data.ListSujets = sujetsToAdd;
            }
        }

        private async Task InitializeAssociationsAsync(Data data)
        {
            if (data?.ListAssocCandidateEpreuve != null)
            {
                //nous bouclons sur les associations recu du WS
                //Maintenant il faudra que l'on recupere les association temporaire sauvegardée dans la database.
                var listeAssociationDB = await App.Database.GetAllAssocCandidateEpreuveAsync();
                var associationToAdd = new List<AssocCandidateEpreuve>();
                foreach (var association in data.ListAssocCandidateEpreuve)
                {
                    //On recupère la valeur de l'association temporaire.
                    var associationTemporaire = listeAssociationDB.Where(e => e.IdCandidate == association.IdCandidate && e.KeyEpreuve == association.KeyEpreuve).FirstOrDefault();
                    if (associationTemporaire != null)
                    {
                        var epreuveEnded = associationTemporaire.EpreuveEnded;
                        var dateTeletransmission = associationTemporaire.DateTeletransmission;
                        //Trahison
                        if (epreuveEnded != association.EpreuveEnded)
                        {
                            epreuveEnded = true;
                            dateTeletransmission = association.DateTeletransmission;
                        }
                        // Every other field, including Id and ErrorMessage, is overwritten with
                        // the local copy, so local primary keys and pending error states survive
                        // the reload.
                        association.BesoinPhoto = associationTemporaire.BesoinPhoto;
                        association.BesoinSignature = associationTemporaire.BesoinSignature;
                        association.DateOfEmargement = associationTemporaire.DateOfEmargement;
                        association.DateOfOral = associationTemporaire.DateOfOral;
                        association.DateTeletransmission = dateTeletransmission;
                        association.Emargement = associationTemporaire.Emargement;
                        association.EmargementHash = associationTemporaire.EmargementHash;
                        association.EpreuveEnded = epreuveEnded;
                        association.ErrorMessage = associationTemporaire.ErrorMessage;
                        association.Id = associationTemporaire.Id;
                        association.IdCandidate = associationTemporaire.IdCandidate;
                        association.KeyEpreuve = associationTemporaire.KeyEpreuve;
                        association.NeedPassageOral = associationTemporaire.NeedPassageOral;
                        association.NiveauTache1 = associationTemporaire.NiveauTache1;
                        association.NiveauTache2 = associationTemporaire.NiveauTache2;
                        association.NiveauTache3 = associationTemporaire.NiveauTache3;
                        association.Oral = associationTemporaire.Oral;
                        association.OralHash = associationTemporaire.OralHash;
                        association.Sujet = associationTemporaire.Sujet;
                        association.SujetTache2 = associationTemporaire.SujetTache2;
                        association.SujetTache3 = associationTemporaire.SujetTache3;
                        association.TimeOfOral = associationTemporaire.TimeOfOral;
                        association.CodeCandidat = associationTemporaire.CodeCandidat;
                    }
                    associationToAdd.Add(association);
                }
                data.ListAssocCandidateEpreuve = associationToAdd;
            }
        }

        /// <summary>
        /// Returns the CandidateTransfert rows to delete inside InitializeDataAsync's transaction;
        /// the list is empty when data or its candidate list is null.
        /// </summary>
        private async Task<List<CandidateTransfert>> InitializeCandidatesAsync(Data data)
        {
            // Gestion des candidats qui ont des informations en attentes de télétransmission. On les recharges dans les objets nouvellement télécharger

            List<CandidateTransfert> candidateTransfertsToDelete = new List<CandidateTransfert>();

            if (data?.ListCandidate != null)
            {
                List<Candidate> candidatesToAdd = new List<Candidate>();
                // CandidateTransfert rows hold candidate edits still waiting to be transmitted;
                // SendTransfertAsync removes them after a successful send.
                List<CandidateTransfert> listeCandidateTransfert = await App.Database.GetAllCandidateTransfertAsync();
                foreach (var candidate in data.ListCandidate)
                {
                    // Matched by candidate Id; a pending edit replaces the downloaded identity,
                    // photo and edit flags so unsent changes are not lost.
                    var candidateTransfert = listeCandidateTransfert.Where(e=>e.Id == candidate.Id).FirstOrDefault();
                    if (candidateTransfert != null)
                    {
                        candidate.Candidat_IsEdited = candidateTransfert.Candidat_IsEdited;
                        candidate.CodeCandidat = candidateTransfert.CodeCandidat;
                        candidate.CodeCandidat_IsEdited = candidateTransfert.CodeCandidat_IsEdited;
                        candidate.DateNaissance = candidateTransfert.DateNaissance;
                        candidate.DateNaissance_IsEdited = candidateTransfert.DateNaissance_IsEdited;
                        candidate.EtatCivilMisAJour = candidateTransfert.EtatCivilMisAJour;
                        candidate.EtatCivilMisAJour_IsEdited = candidateTransfert.EtatCivilMisAJour_IsEdited;
                        candidate.Id = candidateTransfert.Id;
                        candidate.IdEpreuves = candidateTransfert.IdEpreuves;
                        candidate.IdLangue = candidateTransfert.IdLangue;
                        candidate.IdLangue_IsEdited = candidateTransfert.IdLangue_IsEdited;
                        candidate.IdNationalite = candidateTransfert.IdNationalite;
                        candidate.IdNationalite_IsEdited = candidateTransfert.IdNationalite_IsEdited;
                        candidate.IdPaysNaissance = candidateTransfert.IdPaysNaissance;
                        candidate.IdPaysNaissance_IsEdited = candidateTransfert.IdPaysNaissance_IsEdited;
                        candidate.IdSexe = candidateTransfert.IdSexe;
                        candidate.IdSexe_IsEdited = candidateTransfert.IdSexe_IsEdited;
                        candidate.Mail = candidateTransfert.Mail;
                        candidate.MailObligatoire = candidateTransfert.MailObligatoire;
                        candidate.Mail_IsEdited = candidateTransfert.Mail_IsEdited;
                        candidate.Nom = candidateTransfert.Nom;
                        candidate.Nom_IsEdited = candidateTransfert.Nom_IsEdited;
                        candidate.NumeroIdentite = candidateTransfert.NumeroIdentite;
                        candidate.NumeroIdentite_IsEdited = candidateTransfert.NumeroIdentite_IsEdited;
                        candidate.PhotoDejaSauvegarde = candidateTransfert.PhotoDejaSauvegarde;
                        candidate.PhotoFichier = candidateTransfert.PhotoFichier;
                        candidate.PhotoFichierHash = candidateTransfert.PhotoFichierHash;
                        candidate.PhotoFichier_IsEdited = candidateTransfert.PhotoFichier_IsEdited;
                        candidate.Prenom = candidateTransfert.Prenom;
                        candidate.Prenom_IsEdited = candidateTransfert.Prenom_IsEdited;
                    }
                    // Set on every candidate, matched or not.
                    candidate.IdUsers = ";" + App.CurrentUser.Identifiant + ";";
                    candidatesToAdd.Add(candidate);
                }
                data.ListCandidate = candidatesToAdd;

                // Mise à jour des photos des candidats. Doit etre réalisé dans Initialize car l'intégralité des photos des candidats ne sont pas renvoyé en Paarmetre pour la synchro
                await InitializePhotosAsync(data);

                if (listeCandidateTransfert != null && listeCandidateTransfert.Count > 0)
                {
                    foreach (var candidateTransfert in listeCandidateTransfert)
                    {
                        // Age is measured from DateCreation against local time. A row created 100
                        // days ago is removed, while one created 30 days ago is kept even if it
                        // already served the merge above.
                        if (DateTime.Now.AddDays(-90) > candidateTransfert.DateCreation)
                        {
                            candidateTransfertsToDelete.Add(candidateTransfert);
                        }
                    }
                }
            }

            return candidateTransfertsToDelete;
        }

        /// <summary>
        /// Fills in photos for the downloaded candidates in three steps: server photos by candidate
        /// Id, then photos already in the local database by CodeCandidat, then the hash list. A
        /// logout stops the work at the checks below.
        /// </summary>
        public async Task InitializePhotosAsync(Data data)
        {
            var binaries = await _loginManager.GetAllPhotosFromWS(App.Jeton);
            // A logout during the download skips every later step, including the local-photo
            // fallback and the hash list, and PhotoIsLoaded stays unchanged.
            if(App.UserIsLoggedOut)
            {
                return;
            }
            if (binaries != null && binaries.Count > 0)
            {
                List<Candidate> listeCandidat = data.ListCandidate;
                foreach (var binary in binaries)
                {
                    // A logout mid-loop stops applying server photos but still runs the local
                    // fallback; the hash list step below is skipped.
                    if(App.UserIsLoggedOut)
                    {
                        break;
                    }

                    if (binary != null)
                    {
                        var candidat = listeCandidat.Where(e => e.Id == binary.Id).FirstOrDefault();
                        if (candidat != null)
                        {
                            // Null or zero-length photo data is ignored, so such a candidate keeps
                            // whatever it already had.
                            if (binary.Data != null && binary.Data.Length != 0)
                            {
                                // A candidate already carrying a photo, for example from a pending
                                // edit restored by InitializeCandidatesAsync, keeps its own bytes;
                                // only the hash of the downloaded data is stored.
                                if (candidat.PhotoFichier != null)
                                {
                                    candidat.PhotoFichierHash = HashHelper.GetFichierHash(binary.Data);
                                }
                                else
                                {
                                    candidat.PhotoFichier = binary.Data;
                                    string hashfichierverif = HashHelper.GetFichierHash(binary.Data);
                                    candidat.PhotoFichierHash = hashfichierverif;
                                    // Marks the photo as already stored on the server side, as
                                    // opposed to one taken on the device.
                                    candidat.PhotoDejaSauvegarde = true;
                                }
                            }
                        }
                    }
                }
            }

            // These are the rows about to be replaced by InitializeDataAsync's transaction, read
            // one last time to carry their photos over.
            var oldCandidates = await App.Database.GetAllCandidatesAsync();
            foreach (var oldCandidate in oldCandidates)
            {
                // Matched by CodeCandidat rather than Id, and only candidates still without a
                // photo at this point receive the old one.
                var newCandidate = data.ListCandidate.FirstOrDefault(c => c.CodeCandidat == oldCandidate.CodeCandidat);
                
                if(newCandidate != null && newCandidate.PhotoFichier == null && oldCandidate.PhotoFichier != null)
                {
                    newCandidate.PhotoFichier = oldCandidate.PhotoFichier;
                    // The hash is recomputed from the carried-over bytes so it matches the stored
                    // photo.
                    newCandidate.PhotoFichierHash = HashHelper.GetFichierHash(newCandidate.PhotoFichier);
                }
            }

            if (!App.UserIsLoggedOut)
            {
                // Runs only when the user is still logged in; PhotoIsLoaded becomes true only
                // after the hash list has been set.
                await App.Database.SetListOfHash();
                PhotoIsLoaded = true;
            }
        }
    }
}
