/*
 * Wraps a Transfert for display and adds an expanded state. ExpandCommand flips that state, and
 * both properties raise change notifications through SetProperty.
 */
using SysaRen.Core.Entities;
using SysaRen.Core.ViewModels.Core;

namespace SysaRen.Core.Models
{
    public class TransfertModel : NotifyPropertyChangedBase
    {
        public TransfertModel()
        {
        }

        public TransfertModel(Transfert transfert)
        {
            Transfert = transfert;
        }

        Transfert _transfert;
        public Transfert Transfert
        {
            get
            {
                return _transfert;
            }
            set
            {
                if (SetProperty(ref _transfert, value))
                {
                   
                }
            }
        }

        bool _isExpanded;

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }
        /// <summary>
        /// Each read of this property builds a new command, and every one of those commands toggles
        /// IsExpanded.
        /// </summary>
        public System.Windows.Input.ICommand ExpandCommand => new ActivityCommand(() => IsExpanded = !IsExpanded);
    }
}
