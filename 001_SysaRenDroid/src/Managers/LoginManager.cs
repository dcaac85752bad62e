/*
 * Wraps blocking calls to a SOAP service in tasks and turns its response types into Core entities:
 * tokens, profile, reference lists, sessions with candidates and tests, photos, documents and
 * oral-exam subjects. Each public method runs one or more service calls inside Task.Run, so
 * awaiting callers are not blocked while the call waits on the network. Most methods take the
 * token string returned by ConnectAsync and pass it to every later call. Session and document
 * results are filtered by the profile flags of App.CurrentUser, so that user must be set before
 * GetAllData or the document update path runs. Documents are written as files under the app's
 * private files folder, with names checked by GetDocumentPath.
 */
using Android.App;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SysaRen.Core.Entities;
using SysaRen.Core.Models;
using SysaRen.Core.Services.Managers;

namespace SysaRen.Droid.Managers
{
    /// <summary>
    /// Each public method builds its result from one or more calls on the SOAP client and returns
    /// it through a task. A null service response usually becomes a null result. RetrieveProfil,
    /// TeletransmissionCandidatEpreuve and GetSujetEO(idSujet, jeton) read the response without a
    /// null check, so there the task faults instead.
    /// </summary>
    public class LoginManager : ILoginManager
    {
        /// <summary>
        /// Only the two completion handlers below touch this source. Each handler completes it with
        /// a value or with null. A TaskCompletionSource accepts a single SetResult and throws
        /// InvalidOperationException on a second one, so one instance can serve only one pending
        /// call.
        /// </summary>
        private TaskCompletionSource<string> _taskString;
        /// <summary>
        /// Holds the object returned by SoapClient.Instance at construction. The event handlers are
        /// attached to it, and GetDocumentsList(jeton) calls through it, while the other methods
        /// read SoapClient.Instance again on each call.
        /// </summary>
        private fr.norrevia.interfacesteo.Service _soapClient;

        public LoginManager()
        {
            // The timeout and the handlers are set on the object returned by SoapClient.Instance,
            // so any other code that uses that same object sees these settings too.
            _soapClient = SoapClient.Instance;
            _soapClient.Timeout = 600000;
            // Handlers are added with +=, so building several LoginManager instances on one shared
            // client attaches the handlers once per instance.
            _soapClient.ConnectCompleted += new fr.norrevia.interfacesteo.ConnectCompletedEventHandler(OnConnectCompleted);
            _soapClient.GetVersionApplicationSysaRenMinCompleted += OnGetVersionApplicationSysaRenMinCompleted;
        }

        /// <summary>
        /// Calls the service synchronously on a pool thread and returns only the version string. A
        /// failed or empty response shows up as an exception when the task is awaited, not as a
        /// null result.
        /// </summary>
        public Task<string> GetVersionApplicationSysaRenMinAsync(string jeton)
        {
            return Task.Run(() =>
            {
                // response and response.data are dereferenced directly, so a null response makes
                // the task fault with NullReferenceException.
                fr.norrevia.interfacesteo.ResponseGetVersionApplicationSysaRenMin response = SoapClient.Instance.GetVersionApplicationSysaRenMin(jeton);
                return response.data.version;
            });
        }

        /// <summary>
        /// A response counts as a success only when it is not null and executionok is true;
        /// anything else completes _taskString with null instead of throwing.
        /// </summary>
        private void OnGetVersionApplicationSysaRenMinCompleted(object sender, fr.norrevia.interfacesteo.GetVersionApplicationSysaRenMinCompletedEventArgs e)
        {
            if (e.Result != null && e.Result.executionok)
            {
                _taskString.SetResult(e.Result.data.version);
            }
            else
            {
                _taskString.SetResult(null);
            }
        }

        /// <summary>
        /// Same rule as the version handler: on success the token in data.jeton becomes the result,
        /// otherwise null.
        /// </summary>
        private void OnConnectCompleted(object sender, fr.norrevia.interfacesteo.ConnectCompletedEventArgs e)
        {
            if (e.Result != null && e.Result.executionok)
            {
                _taskString.SetResult(e.Result.data.jeton);
            }
            else
            {
                _taskString.SetResult(null);
            }
        }

        /// <summary>
        /// The null-conditional chain returns null when the response or its data is missing, and an
        /// empty list when data is present but empty. Only the id and label of each item are
        /// copied.
        /// </summary>
        public Task<List<Nationalite>> GetNationaliteListe(string jeton)
        {
            return Task.Run(() =>
            {
                var ws = SoapClient.Instance.GetNationaliteListe(jeton);
                return ws?.data?.Select(n => new Nationalite() { Id = n.id, Libelle = n.libelle })
                .ToList();
            });
        }

        /// <summary>
        /// Same mapping as GetNationaliteListe, written with an explicit null test; the result is
        /// null when the response or its data is null.
        /// </summary>
        public Task<List<Pays>> GetPaysListe(string jeton)
        {
            return Task.Run(() =>
            {
                var ws = SoapClient.Instance.GetPaysListe(jeton);
                if (ws?.data != null)
                {
                    return ws.data.Select(n => new Pays() { Id = n.id, Libelle = n.libelle }).ToList();
                }
                return null;
            });
        }

        /// <summary>
        /// Language list, mapped like the country list: null when there is no data, otherwise one
        /// Langue per service item with its id and label.
        /// </summary>
        public Task<List<Langue>> GetLangueListe(string jeton)
        {
            return Task.Run(() =>
            {
                var ws = SoapClient.Instance.GetLangueListe(jeton);
                if (ws?.data != null)
                {
                    return ws.data.Select(n => new Langue() { Id = n.id, Libelle = n.libelle }).ToList();
                }
                return null;
            });
        }

        /// <summary>
        /// Returns the token from a successful login, or null when the response or its data is
        /// missing.
        /// </summary>
        public Task<string> ConnectAsync(string login, string password)
        {
            return Task.Run(() =>
            {
                fr.norrevia.interfacesteo.ResponseConnect response = SoapClient.Instance.Connect(login, password);
                // Side effect: the failure message from the response replaces
                // App.WebMethod_Connect_Message on every call. It is set to null when the response
                // or its data is missing, so an earlier message does not survive a later call.
                App.WebMethod_Connect_Message = response?.data?.msg_connect_nok;
                return response?.data?.jeton;
            });
        }

        /// <summary>
        /// Builds a User from the profile that matches the token. Its three profile flags later
        /// decide which tests and documents GetAllData and GetDocumentsList keep.
        /// </summary>
        public Task<User> RetrieveProfil(string jeton)
        {
            return Task.Run(() =>
            {
                // response.data is read without a null test, so a missing profile faults the
                // returned task with NullReferenceException when it is awaited.
                fr.norrevia.interfacesteo.ResponseGetProfilUtilisateur response = SoapClient.Instance.GetProfilUtilisateur(jeton);
                User user = new User()
                {
                    Identifiant = response.data.identifiant,
                    IdCentrePassation = response.data.id_centre_passation,
                    ProfilExaminateur = response.data.profil_examinateur,
                    ProfilGestionnaireCentre = response.data.profil_gestionnaire_centre,
                    ProfilSurveillant = response.data.profil_surveillant,
                    Nom = response.data.nom,
                    Prenom = response.data.prenom
                };
                return user;
            });
        }

        /// <summary>
        /// Returns null when the service sends no session data; otherwise a Data whose five lists
        /// all exist. ListSujets is created here but stays empty.
        /// </summary>
        public Task<Data> GetAllData(bool withPhoto, bool withoutPhoto, string jeton)
        {
            return Task.Run(() =>
            {
                Data data = null;
                // The list is always requested with both flags false, whatever withPhoto and
                // withoutPhoto hold. GetAllPhotosFromWS is the call that asks for both flags true.
                fr.norrevia.interfacesteo.ResponseGetSessionListe ws = SoapClient.Instance.GetSessionListe(false, false, jeton);
                if (ws?.data != null)
                {
                    data = new Data();
                    data.ListSession = new List<Session>();
                    data.ListCandidate = new List<Candidate>();
                    data.ListEpreuves = new List<Epreuve>();
                    data.ListAssocCandidateEpreuve = new List<AssocCandidateEpreuve>();
                    data.ListSujets = new List<Sujet>();

                    // Every session is added to ListSession, even one in which no test passes the
                    // profile filter below.
                    foreach (fr.norrevia.interfacesteo.Session wsSession in ws.data)
                    {
                        // Only scalar session fields are copied. The candidate link is kept as a
                        // string in IdCandidates, built in the loop below.
                        Session session = new Session() { Id = wsSession.id_session, CodeSession = wsSession.code_session, DateDebut = wsSession.date_debut, DateFin = wsSession.date_fin, Statut = wsSession.statut, TypeSession = wsSession.typesession, NumeroIdentiteUtilisable = wsSession.numero_identite_utilisable };

                        // wsSession.candidats and wsCandidate.epreuves are enumerated without a
                        // null test; a null collection faults the task.
                        foreach (fr.norrevia.interfacesteo.Candidat wsCandidate in wsSession.candidats)
                        {
                            // Builds a semicolon-wrapped id list. The first id 12 gives ";12;",
                            // and a second id 34 appends "34;" to give ";12;34;". Every id sits
                            // between two semicolons, so a search for ";3;" cannot match the 34.
                            if (String.IsNullOrEmpty(session.IdCandidates))
                            {
                                session.IdCandidates = ";" + wsCandidate.id_candidat.ToString() + ";";
                            }
                            else
                            {
                                session.IdCandidates = session.IdCandidates + wsCandidate.id_candidat.ToString() + ";";
                            }

                            // EtatCivilMisAJour always starts false here, whatever the service
                            // holds. The photo bytes come from a call made with photo flags off.
                            Candidate candidate = new Candidate() { Id = wsCandidate.id_candidat, CodeCandidat = wsCandidate.code_candidat, DateNaissance = wsCandidate.date_naissance, Nom = wsCandidate.nom, Mail = wsCandidate.mail, IdSexe = wsCandidate.id_sexe, IdLangue = wsCandidate.id_langue, IdNationalite = wsCandidate.id_nationalite, IdPaysNaissance = wsCandidate.id_pays_naissance, MailObligatoire = wsCandidate.mail_obligatoire, PhotoDejaSauvegarde = wsCandidate.photo_deja_sauvegarde, PhotoFichier = wsCandidate.photo_fichier, Prenom = wsCandidate.prenom, PhotoFichierHash = wsCandidate.photo_fichier_hash, EtatCivilMisAJour = false, NumeroIdentite = wsCandidate.numero_identite };

                            // The counter restarts at zero for each candidate and counts only the
                            // tests that pass the filter. A candidate with three visible tests
                            // gives Ids 1, 2 and 3, and the next candidate starts again at 1, so
                            // these Ids are unique only within one candidate.
                            int idEpreuve = 0;
                            foreach (fr.norrevia.interfacesteo.CandidatEpreuve wsEpreuve in wsCandidate.epreuves)
                            {
                                // Keeps a test when the user is an examiner and the test is
                                // visible to examiners, or is a supervisor and the test is visible
                                // to supervisors. A centre manager keeps every test.
                                // App.CurrentUser must be set, or this line throws.
                                if ((wsEpreuve.visible_par_examinateur && App.CurrentUser.ProfilExaminateur) || (wsEpreuve.visible_par_surveillant && App.CurrentUser.ProfilSurveillant) || App.CurrentUser.ProfilGestionnaireCentre)
                                {
                                    // Epreuve and AssocCandidateEpreuve below take the same
                                    // counter value, so a test and its candidate link share an Id.
                                    idEpreuve++;
                                    Epreuve epreuve = new Epreuve()
                                    {
                                        Id = idEpreuve,
                                        Key = wsSession.code_session.ToString() + wsEpreuve.code_epreuve,
                                        CodeEpreuve = wsEpreuve.code_epreuve,
                                        Libelle = wsEpreuve.libelle,
                                        MajEtatcivilAutorisee = wsEpreuve.maj_etatcivil_autorisee,
                                        PhotoObligatoire = wsEpreuve.photo_obligatoire,
                                        Statut = wsEpreuve.statut,
                                        Sujet = wsEpreuve.sujet,
                                        TraitementEpreuveOraleo = wsEpreuve.traitement_epreuve_oraleo,
                                        VisibleParExaminateur = wsEpreuve.visible_par_examinateur,
                                        VisibleParSurveillant = wsEpreuve.visible_par_surveillant,
                                        CodeSession = wsSession.code_session,
                                        DateDebutSession = wsSession.date_debut,
                                        DateFinSession = wsSession.date_fin,
                                        StatutSession = wsSession.statut,
                                        TypeSession = wsSession.typesession
                                    };
                                    // Ordinal string equality: only the exact accented status
                                    // marks the test as ended, and any other spelling or case
                                    // leaves EpreuveEnded false.
                                    var epreuveTeletransmise = wsEpreuve.statut == "Télétransmis";
                                    // KeyEpreuve is built exactly like Epreuve.Key, the session
                                    // code text followed by the test code with no separator. For
                                    // example "S1" and "E2" give "S1E2", which is the link between
                                    // the two objects.
                                    AssocCandidateEpreuve assocCandidateEpreuve = new AssocCandidateEpreuve() { Id = idEpreuve, IdCandidate = wsCandidate.id_candidat, DateTeletransmission = wsEpreuve.date_teletransmission, KeyEpreuve = wsSession.code_session.ToString() + wsEpreuve.code_epreuve, BesoinSignature = wsEpreuve.besoin_signature, BesoinPhoto = wsEpreuve.besoin_photo, EpreuveEnded = epreuveTeletransmise, Sujet = wsEpreuve.sujet, NeedPassageOral = wsEpreuve.traitement_epreuve_oraleo };
                                    // The objects are new on each pass, so these Contains checks
                                    // compare references; Core removes duplicate tests by Key, and a
                                    // candidate is looked up by its Id.
                                    if (!data.ListEpreuves.Contains(epreuve))
                                    {
                                        data.ListEpreuves.Add(epreuve);
                                    }

                                    if (!data.ListAssocCandidateEpreuve.Contains(assocCandidateEpreuve))
                                    {
                                        data.ListAssocCandidateEpreuve.Add(assocCandidateEpreuve);
                                    }

                                    // A candidate is added only once, matched by Id, and only when
                                    // at least one of their tests passes the profile filter. A
                                    // candidate who appears in several sessions keeps the field
                                    // values from their first appearance.
                                    if (!data.ListCandidate.Any(c => c.Id == candidate.Id))
                                    {
                                        data.ListCandidate.Add(candidate);
                                    }
                                }
                            }
                        }

                        data.ListSession.Add(session);
                    }
                }

                // Null only when the service returned no session data. Otherwise the lists may be
                // empty but are never null.
                return data;
            });
        }

        /// <summary>
        /// Asks for the session list with both flags true and flattens the candidates of all
        /// sessions into one list of id and photo pairs.
        /// </summary>
        public Task<List<Binary>> GetAllPhotosFromWS(string jeton)
        {
            return Task.Run(() =>
            {
                // Returns null when the response or its data is missing, and an empty list when no
                // candidate has a photo.
                fr.norrevia.interfacesteo.ResponseGetSessionListe ws = SoapClient.Instance.GetSessionListe(true, true, jeton);
                if (ws?.data != null)
                {
                    // A candidate listed in two sessions gives two Binary entries with the same
                    // Id, because no de-duplication is done here.
                    return ws.data
                    .SelectMany(
                        session => session.candidats,
                        (session, candidat) => new { session, candidat })
                    .Where(e => e.candidat.photo_fichier != null)
                    .Select(e => new Binary() { Id = e.candidat.id_candidat, Data = e.candidat.photo_fichier })
                    .ToList();
                }
                return null;
            });
        }

        /// <summary>
        /// Maps one Transfert to the service's return record, sends it with transfert.Identifiant
        /// and the value string, and reduces the reply to success, message and expired flags.
        /// </summary>
        public Task<ResponseTeletransmission> TeletransmissionCandidatEpreuve(Transfert transfert, string value)
        {
            return Task.Run(() =>
            {
                // With XmlSerializer, a value-type field is written only when its matching
                // Specified flag is true. Setting the eight flags below makes the identity fields
                // always go out, even when they hold default values.
                fr.norrevia.interfacesteo.CandidatRetour candidatRetour = new fr.norrevia.interfacesteo.CandidatRetour()
                {
                    id_candidat = transfert.IdCandidate,
                    code_candidat = transfert.CodeCandidat,
                    code_epreuve = transfert.CodeEpreuve,
                    etat_civil_mis_a_jour = transfert.EtatCivilMisAJour,
                    nom = transfert.Nom,
                    prenom = transfert.Prenom,
                    date_naissance = transfert.DateNaissance,
                    id_sexe = transfert.IdSexe,
                    id_pays_naissance = transfert.IdPaysNaissance,
                    id_nationalite = transfert.IdNationalite,
                    id_langue = transfert.IdLangue,
                    mail = transfert.Mail,
                    numero_identite = transfert.NumeroIdentite,
                    photo_fichier = transfert.PhotoFichier,
                    photo_fichier_hash = transfert.PhotoFichierHash,
                    signature_fichier = transfert.Emargement,
                    signature_fichier_hash = transfert.EmargementHash,
                    passation_eo_fichier = transfert.Oral,
                    passation_eo_fichier_hash = transfert.OralHash,
                    passation_eo_id_niveau_tache1 = transfert.NiveauTache1,
                    passation_eo_id_niveau_tache2 = transfert.NiveauTache2,
                    passation_eo_id_niveau_tache3 = transfert.NiveauTache3,
                    passation_eo_numero_sujet_tache2 = transfert.SujetTache2,
                    passation_eo_numero_sujet_tache3 = transfert.SujetTache3,
                    code_candidatSpecified = true,
                    date_naissanceSpecified = true,
                    etat_civil_mis_a_jourSpecified = true,
                    id_candidatSpecified = true,
                    id_langueSpecified = true,
                    id_nationaliteSpecified = true,
                    id_pays_naissanceSpecified = true,
                    id_sexeSpecified = true
                };

                // The five oral-exam values are marked as sent only when all five have a value. If
                // NiveauTache3 is null, for example, none of the five Specified flags is set, so
                // the oral block is left out of the request as a whole.
                if (transfert.NiveauTache1.HasValue && transfert.NiveauTache2.HasValue && transfert.NiveauTache3.HasValue && transfert.SujetTache2.HasValue && transfert.SujetTache3.HasValue)
                {
                    candidatRetour.passation_eo_numero_sujet_tache3Specified = true;
                    candidatRetour.passation_eo_numero_sujet_tache2Specified = true;
                    candidatRetour.passation_eo_id_niveau_tache1Specified = true;
                    candidatRetour.passation_eo_id_niveau_tache2Specified = true;
                    candidatRetour.passation_eo_id_niveau_tache3Specified = true;
                }

                // response is not null-checked, so a null reply faults the task instead of giving
                // a failed ResponseTeletransmission.
                fr.norrevia.interfacesteo.ResponseTeletransmissionCandidatEpreuve response = SoapClient.Instance.TeletransmissionCandidatEpreuve(transfert.Identifiant, candidatRetour, value);

                // Expired is copied next to Success, so the caller can tell a failed call apart
                // from a reply that reports expired.
                return new ResponseTeletransmission()
                {
                    Success = response.executionok,
                    Message = response.message,
                    Expired = response.expired
                };
            });
        }

        /// <summary>
        /// Full download path: both categories are fetched with binaries, no profile filter is
        /// applied, and every document is written to disk. The result lists the manuals first, then
        /// the useful documents.
        /// </summary>
        public Task<List<Document>> GetDocumentsList(string jeton)
        {
            return Task.Run(() =>
            {
                List<Document> documentList = new List<Document>();
                // A null response, null data or empty data skips the category without error, so
                // the result can be empty.
                var manuel = _soapClient.GetManuel(true, true, jeton);
                if (manuel != null && manuel.data != null && manuel.data.Any())
                {
                    foreach (fr.norrevia.interfacesteo.Document document in manuel.data)
                    {
                        // Each file goes to the app files folder as label.extension. Two documents
                        // with the same label and extension share one path, so the later write
                        // replaces the earlier file while both still appear in the list.
                        string androidPath = Application.Context.FilesDir.AbsolutePath;
                        string path = GetDocumentPath(androidPath, document.libelle, document.extension);

                        // WriteAllBytes creates or overwrites the file. If GetDocumentPath throws
                        // for a name outside the folder, the task faults and the documents after
                        // it are not written.
                        File.WriteAllBytes(path, document.fichier);
                        documentList.Add(new Document()
                        {
                            Id = document.id,
                            Libelle = document.libelle,
                            Extension = document.extension,
                            DateMaj = document.date_maj,
                            FilePath = path,
                            FichierHash = document.fichier_hash,
                            VisibleParExaminateur = document.visible_par_examinateur,
                            VisibleParSurveillant = document.visible_par_surveillant,
                            IsManuel = true
                        });
                    }
                }

                // Useful documents get the same handling as the manuals; only IsManuel is false.
                var documentsUtiles = _soapClient.GetDocumentsUtiles(true, true, jeton);
                if (documentsUtiles != null && documentsUtiles.data != null && documentsUtiles.data.Any())
                {
                    foreach (fr.norrevia.interfacesteo.Document document in documentsUtiles.data)
                    {
                        string androidPath = Application.Context.FilesDir.AbsolutePath;
                        string path = GetDocumentPath(androidPath, document.libelle, document.extension);

                        File.WriteAllBytes(path, document.fichier);
                        documentList.Add(new Document()
                        {
                            Id = document.id,
                            Libelle = document.libelle,
                            Extension = document.extension,
                            DateMaj = document.date_maj,
                            FilePath = path,
                            FichierHash = document.fichier_hash,
                            VisibleParExaminateur = document.visible_par_examinateur,
                            VisibleParSurveillant = document.visible_par_surveillant,
                            IsManuel = false
                        });
                    }
                }

                return documentList;
            });
        }

        /// <summary>
        /// Update path: compares the local list with the service lists fetched without binaries.
        /// Returns entries for the documents the current profile may see, and writes files only for
        /// a category that needs a new download.
        /// </summary>
        public Task<List<Document>> GetDocumentsList(string jeton, List<Document> localDocumentList)
        {
            return Task.Run(() =>
            {
                List<Document> documentList = new List<Document>();

                // Update path: lists are first fetched without binaries. The binaries are fetched
                // again only when a local document is missing from the service list or is older
                // than the service copy, or a document of the service is not stored yet. In each
                // case the whole category is downloaded and rewritten.
                List<fr.norrevia.interfacesteo.Document> wsManuelDocumentsTreated = null;
                List<fr.norrevia.interfacesteo.Document> wsDocumentsUtileDirsTreated = null;

                // One flag per category. A flag is set only after that category has been fetched
                // again with binaries, and it decides whether the files of that category are
                // rewritten below.
                bool IsManuelBinaries = false;
                bool IsDocumentUtileBinaries = false;
                // Read once and used both to write files and to set FilePath on every returned
                // entry, even when no file is written in this call.
                string androidPath = Application.Context.FilesDir.AbsolutePath;

                fr.norrevia.interfacesteo.ResponseGetManuel manuel = null;
                fr.norrevia.interfacesteo.ResponseGetDocumentsUtiles documentsUtiles = null;

                // Both lists are first requested with flags false, so they carry the data used for
                // comparison. The binaries are fetched again only when the loops below find a
                // change.
                manuel = SoapClient.Instance.GetManuel(false, false, jeton);
                documentsUtiles = SoapClient.Instance.GetDocumentsUtiles(false, false, jeton);

                // When the service has no manuals, wsManuelDocumentsTreated stays null and no
                // manual appears in the result, whatever the local list holds.
                if (manuel != null && manuel.data != null && manuel.data.Any())
                {
                    // Profile filter: with both roles a document visible to either role is kept;
                    // with one role only documents visible to that role are kept.
                    if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
                    {
                        wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_examinateur || wsDocument.visible_par_surveillant).ToList();
                    }
                    else if (App.CurrentUser.ProfilExaminateur)
                    {
                        wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_examinateur).ToList();
                    }
                    else if (App.CurrentUser.ProfilSurveillant)
                    {
                        wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_surveillant).ToList();
                    }
                    else
                    {
                        // A user with neither role keeps every document that is not marked visible
                        // to both roles. A document visible only to examiners, for example, is
                        // kept, while one visible to both is dropped.
                        wsManuelDocumentsTreated = manuel.data.Where(wsDocument => !(wsDocument.visible_par_examinateur && wsDocument.visible_par_surveillant)).ToList();
                    }

                    // With no local list nothing is downloaded or written. The returned entries
                    // then carry only the path where each file would be stored.
                    if (localDocumentList != null && localDocumentList.Any())
                    {
                        // Computed once before the loop. It is true when a filtered service manual
                        // has no local manual with the same Id: local ids {1,2} against service
                        // ids {1,2,3} give true because 3 is missing.
                        var hasNewDocument = wsManuelDocumentsTreated.Any(ws => !localDocumentList.Any(local => local.IsManuel && local.Id == ws.id));
                        // The loop stops at the first local manual that triggers a download. If
                        // the local list holds no manuals, the loop body never runs, so even a
                        // true hasNewDocument causes no download.
                        foreach (var localDocument in localDocumentList.Where(document => document.IsManuel))
                        {
                            var wsDocument = wsManuelDocumentsTreated.Where(wsDocument => wsDocument.id == localDocument.Id).FirstOrDefault();
                            // wsDocument is null when a local manual is no longer in the filtered
                            // service list. Together with hasNewDocument, this makes the first
                            // local manual trigger a download.
                            if (wsDocument == null || hasNewDocument)
                            {
                                // The list fetched with binaries replaces the comparison list and
                                // is filtered again with the same profile rules. manuel.data is
                                // not null-checked here.
                                manuel = SoapClient.Instance.GetManuel(true, true, jeton);
                                if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_examinateur || wsDocument.visible_par_surveillant).ToList();
                                }
                                else if (App.CurrentUser.ProfilExaminateur)
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_examinateur).ToList();
                                }
                                else if (App.CurrentUser.ProfilSurveillant)
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_surveillant).ToList();
                                }
                                else
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => !(wsDocument.visible_par_examinateur && wsDocument.visible_par_surveillant)).ToList();
                                }

                                IsManuelBinaries = true;
                                // One download covers the whole category, so the remaining local
                                // manuals do not need to be checked.
                                break;
                            }
                            else if (wsDocument != null && wsDocument.date_maj > localDocument.DateMaj)
                            {
                                // Reached only when the service copy is strictly newer than the
                                // local one; equal dates do not trigger a download. The work done
                                // is the same as in the branch above.
                                manuel = SoapClient.Instance.GetManuel(true, true, jeton);
                                if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_examinateur || wsDocument.visible_par_surveillant).ToList();
                                }
                                else if (App.CurrentUser.ProfilExaminateur)
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_examinateur).ToList();
                                }
                                else if (App.CurrentUser.ProfilSurveillant)
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => wsDocument.visible_par_surveillant).ToList();
                                }
                                else
                                {
                                    wsManuelDocumentsTreated = manuel.data.Where(wsDocument => !(wsDocument.visible_par_examinateur && wsDocument.visible_par_surveillant)).ToList();
                                }

                                IsManuelBinaries = true;
                                break;
                            }
                        }
                    }
                }

                // Useful documents follow the same steps as the manuals, with their own list,
                // their own flag and local entries where IsManuel is false.
                if (documentsUtiles != null && documentsUtiles.data != null && documentsUtiles.data.Any())
                {
                    if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
                    {
                        wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_examinateur || wsDocument.visible_par_surveillant).ToList();
                    }
                    else if (App.CurrentUser.ProfilExaminateur)
                    {
                        wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_examinateur).ToList();
                    }
                    else if (App.CurrentUser.ProfilSurveillant)
                    {
                        wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_surveillant).ToList();
                    }
                    else
                    {
                        wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => !(wsDocument.visible_par_examinateur && wsDocument.visible_par_surveillant)).ToList();
                    }
                    if (localDocumentList != null && localDocumentList.Any())
                    {

                        // True when a filtered service document has no local non-manual entry with
                        // the same Id. Manual entries with the same Id do not count.
                        var hasNewDocument = wsDocumentsUtileDirsTreated.Any(ws => !localDocumentList.Any(local => !local.IsManuel && local.Id == ws.id));
                        foreach (var localDocument in localDocumentList.Where(document => !document.IsManuel))
                        {
                            var wsDocument = wsDocumentsUtileDirsTreated.Where(wsDocument => wsDocument.id == localDocument.Id).FirstOrDefault();
                            // Removal from the service list or a new service document starts the
                            // full download of this category, as for manuals.
                            if (wsDocument == null || hasNewDocument)
                            {
                                documentsUtiles = SoapClient.Instance.GetDocumentsUtiles(true, true, jeton);
                                if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_examinateur || wsDocument.visible_par_surveillant).ToList();
                                }
                                else if (App.CurrentUser.ProfilExaminateur)
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_examinateur).ToList();
                                }
                                else if (App.CurrentUser.ProfilSurveillant)
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_surveillant).ToList();
                                }
                                else
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => !(wsDocument.visible_par_examinateur && wsDocument.visible_par_surveillant)).ToList();
                                }

                                // Setting the flag makes the write loop below rewrite every
                                // filtered useful document, not only the changed one.
                                IsDocumentUtileBinaries = true;
                                break;
                            }
                            else if (wsDocument != null && wsDocument.date_maj > localDocument.DateMaj)
                            {
                                // A strictly newer service date gives the same full download of
                                // this category.
                                documentsUtiles = SoapClient.Instance.GetDocumentsUtiles(true, true, jeton);
                                if (App.CurrentUser.ProfilExaminateur && App.CurrentUser.ProfilSurveillant)
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_examinateur || wsDocument.visible_par_surveillant).ToList();
                                }
                                else if (App.CurrentUser.ProfilExaminateur)
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_examinateur).ToList();
                                }
                                else if (App.CurrentUser.ProfilSurveillant)
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => wsDocument.visible_par_surveillant).ToList();
                                }
                                else
                                {
                                    wsDocumentsUtileDirsTreated = documentsUtiles.data.Where(wsDocument => !(wsDocument.visible_par_examinateur && wsDocument.visible_par_surveillant)).ToList();
                                }

                                IsDocumentUtileBinaries = true;
                                break;
                            }
                        }
                    }
                }

                // Every filtered manual gets an entry. Files are rewritten only when this category
                // was fetched with binaries, and untouched files keep their old content on disk.
                if (wsManuelDocumentsTreated != null && wsManuelDocumentsTreated.Any())
                {
                    wsManuelDocumentsTreated.ForEach(wsManuel =>
                    {
                        // Without the flag, wsManuel.fichier comes from the call without binaries,
                        // which is why no write is done in that case.
                        if (IsManuelBinaries)
                        {
                            //on ne sauvegarde pas tous les documents du WS en binaire on ne sauvegarde que le manuel ou les documentsUtiles supprimés ou modifiés
                            string path = GetDocumentPath(androidPath, wsManuel.libelle, wsManuel.extension);
                            File.WriteAllBytes(path, wsManuel.fichier);

                        }
                        documentList.Add(new Document()
                        {
                            Id = wsManuel.id,
                            Libelle = wsManuel.libelle,
                            Extension = wsManuel.extension,
                            DateMaj = wsManuel.date_maj,
                            FilePath = GetDocumentPath(androidPath, wsManuel.libelle, wsManuel.extension),
                            FichierHash = wsManuel.fichier_hash,
                            VisibleParExaminateur = wsManuel.visible_par_examinateur,
                            VisibleParSurveillant = wsManuel.visible_par_surveillant,
                            IsManuel = true
                        });
                    });
                }

                // Same assembly for useful documents, with IsManuel false. Their entries follow
                // the manuals in the result.
                if (wsDocumentsUtileDirsTreated != null && wsDocumentsUtileDirsTreated.Any())
                {
                    wsDocumentsUtileDirsTreated.ForEach(wsDocumentUtile =>
                    {
                        // Writes only when the useful documents were fetched again with binaries
                        // in this call.
                        if (IsDocumentUtileBinaries)
                        {
                            //on ne sauvegarde pas tous les documents du WS en binaire on ne sauvegarde que le manuel ou les documentsUtiles supprimés ou modifiés
                            string path = GetDocumentPath(androidPath, wsDocumentUtile.libelle, wsDocumentUtile.extension);
                            File.WriteAllBytes(path, wsDocumentUtile.fichier);

                        }
                        documentList.Add(new Document()
                        {
                            Id = wsDocumentUtile.id,
                            Libelle = wsDocumentUtile.libelle,
                            Extension = wsDocumentUtile.extension,
                            DateMaj = wsDocumentUtile.date_maj,
                            FilePath = GetDocumentPath(androidPath, wsDocumentUtile.libelle, wsDocumentUtile.extension),
                            FichierHash = wsDocumentUtile.fichier_hash,
                            VisibleParExaminateur = wsDocumentUtile.visible_par_examinateur,
                            VisibleParSurveillant = wsDocumentUtile.visible_par_surveillant,
                            IsManuel = false
                        });
                    });
                }

                return documentList;
            });
        }

        /// <summary>
        /// Always asks for the subject with both binary flags true. The Sujet Key is the requested
        /// id, not a value from the response.
        /// </summary>
        public Task<Sujet> GetSujetEO(string idSujet, string jeton)
        {
            return Task.Run(() =>
            {
                fr.norrevia.interfacesteo.ResponseGetVersionEO versionEO = SoapClient.Instance.GetVersionEO(idSujet, true, true, jeton);

                // Only data is tested: a null versionEO itself faults the task, while a null data
                // gives a null subject.
                if (versionEO.data == null)
                {
                    return null;
                }

                Sujet sujet = new Sujet() { DateMaj = versionEO.data.date_maj, Extension = versionEO.data.extension, FichierHash = versionEO.data.fichier_hash, Libelle = versionEO.data.libelle, File = versionEO.data.fichier, Key = idSujet };

                return sujet;
            });
        }

        /// <summary>
        /// Update path for one subject: fetches it without binaries first and downloads the
        /// binaries only when the service copy is strictly newer than dateMajSujet.
        /// </summary>
        public Task<Sujet> GetSujetEO(string idSujet, DateTime dateMajSujet, string jeton)
        {
            return Task.Run(() =>
            {
                // Returns null when the response or its data is missing, as the final return
                // shows.
                fr.norrevia.interfacesteo.ResponseGetVersionEO versionEO = SoapClient.Instance.GetVersionEO(idSujet, false, false, jeton);

                if (versionEO != null && versionEO.data != null)
                {
                    // Strict comparison: equal dates keep the response without binaries, so the
                    // Sujet built below then takes File from that response.
                    if (versionEO.data.date_maj > dateMajSujet)
                    {
                        //on demande de récupérer le sujet version binaire 
                        versionEO = SoapClient.Instance.GetVersionEO(idSujet, true, true, jeton);
                    }

                    // Built from whichever response is current, so DateMaj, hash and file always
                    // come from the same call.
                    return new Sujet() { DateMaj = versionEO.data.date_maj, Extension = versionEO.data.extension, FichierHash = versionEO.data.fichier_hash, Libelle = versionEO.data.libelle, File = versionEO.data.fichier, Key = idSujet };
                }
                return null;
            });
        }

        /// <summary>
        /// Builds basePath joined with label.extension and throws InvalidOperationException when
        /// the resolved path is not inside basePath. A label of "../x" with extension "pdf"
        /// resolves to the parent folder and is rejected.
        /// </summary>
        private static string GetDocumentPath(string basePath, string libelle, string extension)
        {
            // If the label is an absolute path, Path.Combine ignores basePath. The check below
            // then rejects the result, because it no longer starts with the base folder.
            string path = System.IO.Path.Combine(basePath, (libelle + "." + extension));
            string fullBase = System.IO.Path.GetFullPath(basePath);
            // A trailing separator is added so that a sibling folder whose name starts with the
            // same characters as the base folder does not pass the prefix test.
            if (!fullBase.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                fullBase += System.IO.Path.DirectorySeparatorChar;
            }

            // Both paths are normalised with GetFullPath before an ordinal, case-sensitive prefix
            // comparison, so ".." segments are resolved first.
            if (!System.IO.Path.GetFullPath(path).StartsWith(fullBase, StringComparison.Ordinal))
            {
                // Thrown inside the calling Task.Run, so it faults the returned task and stops any
                // further document writes in that call.
                throw new InvalidOperationException("Document path is outside of the files directory.");
            }

            return path;
        }
    }
}
