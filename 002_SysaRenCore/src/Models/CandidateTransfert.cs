/*
 * Holds a flat copy of Candidate's stored columns plus DateCreation. It has no change
 * notification, no Civilite, no NumeroIdentiteUtilisable and no logging method. It has its own
 * table, so a row here is independent of the matching Candidate row.
 */
using SQLite;
using System;

namespace SysaRen.Core.Models
{
    public class CandidateTransfert
    {
        public CandidateTransfert()
        {

        }

        /// <summary>
        /// The caller supplies Id because there is no AutoIncrement. A duplicate Id in this table
        /// breaks the primary key.
        /// </summary>
        [PrimaryKey, Indexed]
        public int Id { get; set; }
        [Indexed]
        public int CodeCandidat { get; set; }
        [Indexed]
        public string Nom { get; set; }
        [Indexed]
        public string Prenom { get; set; }

        public DateTime DateNaissance { get; set; }

        public int IdSexe { get; set; }
        public int IdPaysNaissance { get; set; }
        public int IdNationalite { get; set; }
        public int IdLangue { get; set; }
        public bool MailObligatoire { get; set; }
        public string Mail { get; set; }
        public string NumeroIdentite { get; set; }
        public bool PhotoDejaSauvegarde { get; set; }

        public byte[] PhotoFichier { get; set; }
        public string PhotoFichierHash { get; set; }
        public string IdEpreuves { get; set; }
        public string IdUsers { get; set; }

        public bool EtatCivilMisAJour { get; set; }

        /// <summary>
        /// The same twelve per-field flags plus Candidat_IsEdited as Candidate. They are copied
        /// values, not computed.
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
        /// Defaults to DateTime.MinValue unless the creator sets it.
        /// </summary>
        public DateTime DateCreation { get; set; }
    }
}
