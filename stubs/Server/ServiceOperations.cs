// Stand-in for the centre's web service: its operations, with the proxy's parameters, answered from the
// data file (read again on every call), with what has been sent kept in the received folder.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using SysaRen.Droid.fr.norrevia.interfacesteo;
using Version = SysaRen.Droid.fr.norrevia.interfacesteo.Version;

namespace SysaRen.Stubs.Server
{
    public class ServiceOperations
    {
        private const string Teletransmis = "Télétransmis";

        private static readonly JsonSerializerOptions json = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly string dataFile;
        private readonly string received;
        private readonly ConcurrentDictionary<string, string> jetons = new ConcurrentDictionary<string, string>();

        public ServiceOperations(string dataFile, string received)
        {
            this.dataFile = dataFile;
            this.received = received;
        }

        public ResponseConnect Connect(string login, string password)
        {
            Utilisateur user = Load().utilisateurs.FirstOrDefault(u => u.profil.identifiant == login && u.mot_de_passe == password);
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
                return new ResponseConnect { message = "Identifiant et mot de passe obligatoires.", data = new DataResponseConnect { code_connect_nok = 1, msg_connect_nok = "Identifiant et mot de passe obligatoires." } };
            if (user == null)
                return new ResponseConnect { message = "Identifiant ou mot de passe incorrect.", data = new DataResponseConnect { code_connect_nok = 2, msg_connect_nok = "Identifiant ou mot de passe incorrect." } };
            string jeton = Guid.NewGuid().ToString("N");
            jetons[jeton] = user.profil.identifiant;
            return new ResponseConnect { executionok = true, data = new DataResponseConnect { jeton = jeton } };
        }

        public ResponseGetVersionApplicationSysaRenMin GetVersionApplicationSysaRenMin(string jeton) =>
            Call(jeton, (data, user) => new ResponseGetVersionApplicationSysaRenMin { data = new DataResponseGetVersionApplicationSysaRenMin { version = data.version_application_min } });

        public ResponseGetProfilUtilisateur GetProfilUtilisateur(string jeton) =>
            Call(jeton, (data, user) => new ResponseGetProfilUtilisateur { data = user.profil });

        public ResponseGetNationaliteListe GetNationaliteListe(string jeton) =>
            Call(jeton, (data, user) => new ResponseGetNationaliteListe { data = data.nationalites });

        public ResponseGetPaysListe GetPaysListe(string jeton) =>
            Call(jeton, (data, user) => new ResponseGetPaysListe { data = data.pays });

        public ResponseGetLangueListe GetLangueListe(string jeton) =>
            Call(jeton, (data, user) => new ResponseGetLangueListe { data = data.langues });

        /// <summary>
        /// The user's sessions, each candidate with the tests the user's profile may see (a centre
        /// manager sees them all; a candidate left with none is left out), the sent ones marked
        /// "Télétransmis", the civil status and photo received last; photos only when asked.
        /// </summary>
        public ResponseGetSessionListe GetSessionListe(bool avec_binaire, bool avec_binaireSpecified, string jeton) =>
            Call(jeton, (data, user) => new ResponseGetSessionListe { data = data.sessions.Where(s => user.sessions.Contains(s.id_session)).Select(session =>
            {
                ProfilUtilisateur profil = user.profil;
                foreach (Candidat candidat in session.candidats)
                {
                    candidat.epreuves = candidat.epreuves.Where(e => (e.visible_par_examinateur && profil.profil_examinateur) || (e.visible_par_surveillant && profil.profil_surveillant) || profil.profil_gestionnaire_centre).ToArray();
                    foreach (CandidatEpreuve epreuve in candidat.epreuves)
                    {
                        Envoi envoi = Read(Folder(candidat.id_candidat, epreuve.code_epreuve));
                        if (envoi != null)
                        {
                            epreuve.statut = Teletransmis;
                            epreuve.date_teletransmission = envoi.date_teletransmission;
                        }
                    }
                    ApplyReceived(candidat);
                    if (!(avec_binaire && avec_binaireSpecified)) candidat.photo_fichier = null;
                }
                session.candidats = session.candidats.Where(c => c.epreuves.Length > 0).ToArray();
                return session;
            }).ToArray() });

        public ResponseGetManuel GetManuel(bool avec_binaire, bool avec_binaireSpecified, string jeton) =>
            Call(jeton, (data, user) => new ResponseGetManuel { data = WithFiles(data.manuels, avec_binaire && avec_binaireSpecified) });

        public ResponseGetDocumentsUtiles GetDocumentsUtiles(bool avec_binaire, bool avec_binaireSpecified, string jeton) =>
            Call(jeton, (data, user) => new ResponseGetDocumentsUtiles { data = WithFiles(data.documents_utiles, avec_binaire && avec_binaireSpecified) });

        public ResponseGetVersionEO GetVersionEO(string id_sujet, bool avec_binaire, bool avec_binaireSpecified, string jeton) =>
            Call(jeton, (data, user) =>
            {
                if (id_sujet == null || !data.sujets.TryGetValue(id_sujet, out Version version))
                    return new ResponseGetVersionEO { message = "Sujet inconnu : " + id_sujet };
                if (!(avec_binaire && avec_binaireSpecified)) version.fichier = null;
                return new ResponseGetVersionEO { data = version };
            });

        /// <summary>
        /// Keeps what is sent for one candidate's test in received/&lt;id_candidat&gt;_&lt;code_epreuve&gt;/:
        /// retour.json (who, when, the fields) and the photo, signature and oral files. That folder marks
        /// the test as sent; a second sending is refused with the date of the first.
        /// </summary>
        public ResponseTeletransmissionCandidatEpreuve TeletransmissionCandidatEpreuve(string identifiant, CandidatRetour candidat, string jeton) =>
            Call(jeton, (data, user) =>
            {
                CandidatEpreuve epreuve = data.sessions.SelectMany(s => s.candidats).Where(c => c.id_candidat == candidat?.id_candidat)
                    .SelectMany(c => c.epreuves).FirstOrDefault(e => e.code_epreuve == candidat.code_epreuve);
                if (epreuve == null)
                    return new ResponseTeletransmissionCandidatEpreuve { message = "Épreuve inconnue pour ce candidat." };
                string folder = Folder(candidat.id_candidat.Value, epreuve.code_epreuve);
                lock (jetons)
                {
                    DateTime? sent = Read(folder)?.date_teletransmission ?? (epreuve.statut == Teletransmis ? epreuve.date_teletransmission : null);
                    if (sent != null)
                        return new ResponseTeletransmissionCandidatEpreuve { message = $"Le transfert de l'épreuve {epreuve.code_epreuve} pour ce candidat a dejà été effectué le {sent:dd/MM/yyyy} à {sent:HH:mm}." };
                    Directory.CreateDirectory(folder);
                    List<string> fichiers = new List<string>();
                    Save(folder, "photo", candidat.photo_fichier, fichiers);
                    Save(folder, "signature", candidat.signature_fichier, fichiers);
                    Save(folder, "oral", candidat.passation_eo_fichier, fichiers);
                    Dictionary<string, object> champs = typeof(CandidatRetour).GetProperties().Where(p => !p.Name.EndsWith("Specified") && p.PropertyType != typeof(byte[])).ToDictionary(p => p.Name, p => p.GetValue(candidat));
                    File.WriteAllText(Path.Combine(folder, "retour.json"), JsonSerializer.Serialize(new { identifiant, date_teletransmission = DateTime.Now, fichiers, candidat = champs }, json));
                }
                return new ResponseTeletransmissionCandidatEpreuve();
            });

        /// <summary>Answers with the token's user, or "expired" for an unknown token; executionok unless a message is set.</summary>
        private T Call<T>(string jeton, Func<ServiceData, Utilisateur, T> answer) where T : ResponseBase, new()
        {
            ServiceData data = Load();
            Utilisateur user = jeton != null && jetons.TryGetValue(jeton, out string identifiant) ? data.utilisateurs.FirstOrDefault(u => u.profil.identifiant == identifiant) : null;
            T response = user == null ? new T { expired = true, message = "Jeton inconnu ou expiré." } : answer(data, user);
            response.executionok = response.message == null;
            return response;
        }

        private ServiceData Load()
        {
            ServiceData data = JsonSerializer.Deserialize<ServiceData>(File.ReadAllText(dataFile), json);
            foreach (Document document in data.manuels.Concat(data.documents_utiles)) document.fichier_hash = Hash(document.fichier);
            foreach (Version version in data.sujets.Values) version.fichier_hash = Hash(version.fichier);
            foreach (Candidat candidat in data.sessions.SelectMany(s => s.candidats)) candidat.photo_fichier_hash = Hash(candidat.photo_fichier);
            return data;
        }

        private static string Hash(byte[] file) => file == null ? null : Convert.ToHexStringLower(SHA256.HashData(file));

        private static Document[] WithFiles(Document[] documents, bool files)
        {
            if (!files) foreach (Document document in documents) document.fichier = null;
            return documents;
        }

        private string Folder(int idCandidat, string codeEpreuve) => Path.Combine(received, idCandidat + "_" + codeEpreuve);

        private static Envoi Read(string folder)
        {
            string file = Path.Combine(folder, "retour.json");
            return File.Exists(file) ? JsonSerializer.Deserialize<Envoi>(File.ReadAllText(file), json) : null;
        }

        /// <summary>The civil status (when changed) and the photo of this candidate's sendings, oldest first.</summary>
        private void ApplyReceived(Candidat candidat)
        {
            if (!Directory.Exists(received)) return;
            foreach (var (folder, envoi) in Directory.GetDirectories(received, candidat.id_candidat + "_*").Select(f => (f, Read(f))).Where(e => e.Item2 != null).OrderBy(e => e.Item2.date_teletransmission))
            {
                CandidatRetour retour = envoi.candidat;
                if (retour.etat_civil_mis_a_jour)
                {
                    candidat.nom = retour.nom;
                    candidat.prenom = retour.prenom;
                    candidat.date_naissance = retour.date_naissance ?? candidat.date_naissance;
                    candidat.id_sexe = retour.id_sexe ?? candidat.id_sexe;
                    candidat.id_pays_naissance = retour.id_pays_naissance ?? candidat.id_pays_naissance;
                    candidat.id_nationalite = retour.id_nationalite ?? candidat.id_nationalite;
                    candidat.id_langue = retour.id_langue ?? candidat.id_langue;
                }
                candidat.mail = retour.mail ?? candidat.mail;
                candidat.numero_identite = retour.numero_identite ?? candidat.numero_identite;
                string photo = Directory.GetFiles(folder, "photo.*").FirstOrDefault();
                if (photo != null)
                {
                    candidat.photo_fichier = File.ReadAllBytes(photo);
                    candidat.photo_fichier_hash = Hash(candidat.photo_fichier);
                    candidat.photo_deja_sauvegarde = true;
                }
            }
        }

        private static void Save(string folder, string name, byte[] file, List<string> fichiers)
        {
            if (file == null) return;
            string extension = file.Length > 3 && file[0] == 0x89 && file[1] == 'P' ? ".png" : file.Length > 3 && file[0] == 0xFF && file[1] == 0xD8 ? ".jpg" : file.Length > 8 && file[4] == 'f' && file[5] == 't' ? ".m4a" : ".bin";
            File.WriteAllBytes(Path.Combine(folder, name + extension), file);
            fichiers.Add(name + extension);
        }

        /// <summary>The data file.</summary>
        private class ServiceData
        {
            public string version_application_min { get; set; }
            public Utilisateur[] utilisateurs { get; set; }
            public ElementListe[] nationalites { get; set; }
            public ElementListe[] pays { get; set; }
            public ElementListe[] langues { get; set; }
            public Session[] sessions { get; set; }
            public Document[] manuels { get; set; }
            public Document[] documents_utiles { get; set; }
            public Dictionary<string, Version> sujets { get; set; }
        }

        private class Utilisateur
        {
            public string mot_de_passe { get; set; }
            public int[] sessions { get; set; }
            public ProfilUtilisateur profil { get; set; }
        }

        /// <summary>received/&lt;id_candidat&gt;_&lt;code_epreuve&gt;/retour.json, as read back.</summary>
        private class Envoi
        {
            public DateTime date_teletransmission { get; set; }
            public CandidatRetour candidat { get; set; }
        }
    }
}
