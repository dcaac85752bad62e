/*
 * Wraps an Epreuve with view state. NeedEvaluation, IsWsError, IsWaitingForNetWork, ErreurSynchro
 * and IsWaitingForSynchro go through SetProperty, while Epreuve and the Besoin* flags are plain.
 */
using SysaRen.Core.ViewModels.Core;

namespace SysaRen.Core.Models
{
    public class EpreuveWithBool : NotifyPropertyChangedBase
    {
        bool _isWsError;
        bool _isWaitingForNetWork;
        bool _needEvaluation;
        public Epreuve Epreuve { get; set; }

        public bool BesoinSignature { get; set; }

        public bool BesoinPhoto { get; set; }

        /// <summary>
        /// Unlike CandidateWithBool, BesoinSynchro is plain here and NeedEvaluation is the one that
        /// notifies.
        /// </summary>
        public bool BesoinSynchro { get; set; }

        public bool BesoinOral { get; set; }

        public bool NeedEvaluation { get => _needEvaluation; set => SetProperty(ref _needEvaluation, value); }

        public bool IsWsError { get => _isWsError; set => SetProperty(ref _isWsError, value); }

        public bool IsWaitingForNetWork { get => _isWaitingForNetWork; set => SetProperty(ref _isWaitingForNetWork, value); }

        string _erreurSynchro;
        public string ErreurSynchro { get => _erreurSynchro; set => SetProperty(ref _erreurSynchro, value); }

        bool _isWaitingForSynchro;
        public bool IsWaitingForSynchro { get => _isWaitingForSynchro; set => SetProperty(ref _isWaitingForSynchro, value); }
    }
}
