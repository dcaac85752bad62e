/*
 * Represents a candidate both as a SQLite row and as a bindable object. Nom, Prenom, DateNaissance
 * and PhotoFichier raise a property-changed notification only when the assigned value differs; the
 * other properties are plain. Alongside the fields sit *_IsEdited flags: twelve fields have one,
 * plus Candidat_IsEdited. GetLogString serializes to JSON without the photo and without the
 * personal identity fields. Logs therefore keep ids, hashes and flags but not names, birth date,
 * sex, country, nationality, language, mail or identity number.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using SysaRen.Core.Resources;
using SysaRen.Core.Services.Interfaces;
using SysaRen.Core.ViewModels.Core;

namespace SysaRen.Core.Models
{
    public class Candidate : NotifyPropertyChangedBase, ILoggable
    {
        byte[] photoFichier;
        string _nom;
        string _prenom;
        DateTime _dateNaissance;
        /// <summary>
        /// Ignore keeps this out of the table, so it is never saved and reads back as false after a
        /// load.
        /// </summary>
        [IgnoreAttribute]
        public bool NumeroIdentiteUtilisable { get; set; }
        /// <summary>
        /// There is no AutoIncrement, so the caller must supply Id. Inserting a second row with the
        /// same Id breaks the primary key.
        /// </summary>
        [PrimaryKey, Indexed]
        public int Id { get; set; }
        [Indexed]
        public int CodeCandidat { get; set; }
        [Indexed]
        public string Nom
        {
            get => _nom;
            set
            {

                // Strings compare by value here. Setting Nom to the same text again raises no
                // notification.
                if (_nom != value)
                {
                    _nom = value;
                    OnPropertyChanged(nameof(this.Nom));
                }

            }
        }

        [Indexed]
        public string Prenom
        {
            get => _prenom;
            set
            {

                if (_prenom != value)
                {
                    _prenom = value;
                    OnPropertyChanged(nameof(this.Prenom));
                }

            }
        }

        /// <summary>
        /// Computed from IdSexe: 1 gives TitleMrs, and every other value, 0 included, gives
        /// TitleMr.
        /// </summary>
        public string Civilite => this.IdSexe == 1 ? Resources.Resources.TitleMrs : Resources.Resources.TitleMr;

        public DateTime DateNaissance
        {
            get => _dateNaissance;
            set
            {

                // DateTime equality compares ticks only, so two values that differ only in Kind
                // count as equal and raise no notification.
                if (_dateNaissance != value)
                {
                    _dateNaissance = value;
                    OnPropertyChanged(nameof(this.DateNaissance));
                }

            }
        }

        public int IdSexe { get; set; }
        public int IdPaysNaissance { get; set; }
        public int IdNationalite { get; set; }
        public int IdLangue { get; set; }
        public bool MailObligatoire { get; set; }
        public string Mail { get; set; }
        public string NumeroIdentite { get; set; }
        public bool PhotoDejaSauvegarde { get; set; }

        public byte[] PhotoFichier
        {
            get => photoFichier;
            set
            {
                // Arrays compare by reference. Assigning a new array with identical bytes still
                // notifies, while changing bytes inside the current array does not.
                if (photoFichier != value)
                {
                    photoFichier = value;
                    OnPropertyChanged(nameof(PhotoFichier));
                }
            }
        }

        /// <summary>
        /// The PhotoFichier setter does not touch this hash, so it must be kept in step separately.
        /// </summary>
        public string PhotoFichierHash { get; set; }
        public string IdEpreuves { get; set; }
        public string IdUsers { get; set; }

        public bool EtatCivilMisAJour { get; set; }

        /// <summary>
        /// These flags are plain properties; changing the matching fields does not set them.
        /// </summary>
        public bool Candidat_IsEdited { get; set; }
        public bool CodeCandidat_IsEdited { get; set; }
        public bool Nom_IsEdited { get; set; }
        public bool Prenom_IsEdited { get; set; }
        public bool DateNaissance_IsEdited { get; set; }
        public bool IdSexe_IsEdited { get; set; }
        public bool IdPaysNaissance_IsEdited { get; set; }
        public bool IdNationalite_IsEdited { get; set; }
        public bool IdLangue_IsEdited { get; set; }
        public bool Mail_IsEdited { get; set; }
        public bool NumeroIdentite_IsEdited { get; set; }
        public bool PhotoFichier_IsEdited { get; set; }
        public bool EtatCivilMisAJour_IsEdited { get; set; }

        /// <summary>
        /// Builds a new resolver on each call. NumeroIdentiteUtilisable, MailObligatoire,
        /// PhotoFichierHash, IdEpreuves, IdUsers and every *_IsEdited flag stay in the output.
        /// </summary>
        public string GetLogString()
        {
            var contractResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
            contractResolver.IgnoreProperty(GetType(), nameof(PhotoFichier));
            contractResolver.IgnoreProperty(GetType(), nameof(DateNaissance));
            contractResolver.IgnoreProperty(GetType(), nameof(Civilite));
            contractResolver.IgnoreProperty(GetType(), nameof(Nom));
            contractResolver.IgnoreProperty(GetType(), nameof(Prenom));
            contractResolver.IgnoreProperty(GetType(), nameof(IdSexe));
            contractResolver.IgnoreProperty(GetType(), nameof(IdNationalite));
            contractResolver.IgnoreProperty(GetType(), nameof(IdPaysNaissance));
            contractResolver.IgnoreProperty(GetType(), nameof(IdLangue));
            contractResolver.IgnoreProperty(GetType(), nameof(Mail));
            contractResolver.IgnoreProperty(GetType(), nameof(NumeroIdentite));
            var settings = new JsonSerializerSettings() { ContractResolver = contractResolver };
            return JsonConvert.SerializeObject(this, settings);
        }
    }
}
