/*
 * Wraps a Candidate with per-row state for a bound list. Candidat, BesoinSynchro, IsWsError,
 * IsWaitingForNetWork, ErreurSynchro and IsWaitingForSynchro announce their changes. The Besoin*
 * flags other than BesoinSynchro, NeedEvaluation, HasOral and the session fields do not, so
 * changes to them after binding are not announced.
 */
using System;
using SysaRen.Core.ViewModels.Core;

namespace SysaRen.Core.Models
{
    public class CandidateWithBool : NotifyPropertyChangedBase
    {

        Candidate _candidat;
        bool _isWsError;
        bool _besoinSynchro;
        bool _isWaitingForNetWork;
        public Candidate Candidat
        {
            get => _candidat;
            set
            {
                // Candidate does not override equality, so this compares references. Assigning a
                // different instance with the same content still notifies.
                if (_candidat != value)
                {
                    _candidat = value;
                    OnPropertyChanged(nameof(Candidat));
                }
            }
        }

        public bool BesoinSignature { get; set; }

        public bool BesoinPhoto { get; set; }

        public bool BesoinOral { get; set; }

        public bool BesoinFiche { get; set; }

        public bool BesoinSynchro { get => _besoinSynchro; set => SetProperty(ref _besoinSynchro, value); }

        public bool IsWsError { get => _isWsError; set => SetProperty(ref _isWsError, value); }

        public bool IsWaitingForNetWork { get => _isWaitingForNetWork; set => SetProperty(ref _isWaitingForNetWork, value); }

        string _erreurSynchro;
        public string ErreurSynchro { get => _erreurSynchro; set => SetProperty(ref _erreurSynchro, value); }

        bool _isWaitingForSynchro;
        public bool IsWaitingForSynchro { get => _isWaitingForSynchro; set => SetProperty(ref _isWaitingForSynchro, value); }

        public bool NeedEvaluation { get; set; }

        public bool HasOral { get; set; }

        public int CodeSession { get; set; }
        public string Declinaison { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue unless set.
        /// </summary>
        public DateTime DateSession { get; set; }
    }
}
