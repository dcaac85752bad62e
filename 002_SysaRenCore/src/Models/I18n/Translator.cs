/*
 * Exposes resource strings through one shared instance, looked up in ResxHelper.CurrentCulture.
 * Invalidate raises PropertyChanged with a null name, which makes bindings re-read every property,
 * including the indexer.
 */
using System.ComponentModel;
using SysaRen.Core.Helpers;
using SysaRen.Core.Resources;

namespace SysaRen.Core.Models.I18n
{
    public class Translator : INotifyPropertyChanged
    {
        public static Translator Instance { get; } = new Translator();

        /// <summary>
        /// A missing key returns null.
        /// </summary>
        public string this[string text] => Resources.Resources.ResourceManager.GetString(text, ResxHelper.CurrentCulture);

        public event PropertyChangedEventHandler PropertyChanged;

        public void Invalidate()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
