/*
 * Supplies localized text to XAML and switches the app between French and the default resources.
 * ProvideValue binds to Translator's indexer with the key in Text. When Translator raises
 * PropertyChanged with a null name, every such binding re-reads its text. Set_ResxFile picks the
 * culture and sets it on the resources, the stored setting and CurrentCulture. It then sets the
 * locale and invalidates the translator on the main thread. Switch_ResxFile flips the culture
 * based on the stored setting and then raises CultureChanged.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading;
using SysaRen.Core.Models.I18n;
using SysaRen.Core.Resources;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Helpers
{
    /// <summary>
    /// Text is the content property, so the key can be given in markup without naming it.
    /// </summary>
    [ContentProperty("Text")]
    public class ResxHelper : IMarkupExtension<BindingBase>
    {
        /// <summary>
        /// Held weakly, so a view model that listens is not kept alive by this static event.
        /// </summary>
        private static readonly WeakEventManager CultureChangedManager = new WeakEventManager();

        public static event EventHandler CultureChanged
        {
            add => CultureChangedManager.AddEventHandler(value);
            remove => CultureChangedManager.RemoveEventHandler(value);
        }

        /// <summary>
        /// This stays null until Set_ResxFile runs, and ResourceManager treats a null culture as
        /// the current UI culture.
        /// </summary>
        public static CultureInfo CurrentCulture { get; private set; }

        public string Text { get; set; }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }

        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            // The path "[key]" binds to the indexer, and OneWay keeps updates flowing from the
            // translator to the view only.
            var binding = new Binding
            {
                Mode = BindingMode.OneWay,
                Path = "[" + Text + "]",
                Source = Translator.Instance
            };
            return binding;
        }

        public static async Task Set_ResxFile(CultureInfo cultureInfo = null)
        {
            // Only fr-FR is kept. Any other culture, such as fr-BE, and null both fall back to the
            // invariant culture, meaning the default resources.
            var culture = cultureInfo?.Name == Constants.LocalizationFrFr ? cultureInfo : CultureInfo.InvariantCulture;
            

            Resources.Resources.Culture = culture;

            var localize = DependencyService.Get<ILocalize>();
            // The stored value is either "fr-FR" or "Default", and Switch_ResxFile reads it back.
            await Settings.SetLocalizationAsync(
                cultureInfo?.Name == Constants.LocalizationFrFr
                    ? Constants.LocalizationFrFr
                    : Constants.LocalizationDefault);
            // This is set before the main-thread block runs, so GetString already returns text in
            // the new culture before the bindings refresh.
            CurrentCulture = culture;
            Device.BeginInvokeOnMainThread(() =>
            {
                localize.SetLocale(culture);
                Translator.Instance.Invalidate();
            });
        }

        public static async Task Set_ResxFile(string cultureString)
        {
            // An explicit fr-FR wins. Otherwise the device UI culture is used if it is fr-FR, and
            // the invariant culture if not. A null string on a fr-FR device therefore gives fr-FR.
            var culture = cultureString == Constants.LocalizationFrFr
                ? new CultureInfo(cultureString)
                : Thread.CurrentThread.CurrentUICulture.ToString() == Constants.LocalizationFrFr
                    ? Thread.CurrentThread.CurrentUICulture
                    : CultureInfo.InvariantCulture;

            await Set_ResxFile(culture);
        }

        public static async Task Switch_ResxFile()
        {
            var localization = await Settings.GetLocalizationAsync();

            // A stored fr-FR switches to invariant. Anything else, including a value never set,
            // switches to fr-FR.
            var newCulture = localization == Constants.LocalizationFrFr
                ? CultureInfo.InvariantCulture
                : new CultureInfo(Constants.LocalizationFrFr);

            await Set_ResxFile(newCulture);

            // The event is raised after the setting is saved, but possibly before the queued
            // main-thread invalidation has run.
            CultureChangedManager.HandleEvent(null, EventArgs.Empty, nameof(CultureChanged));
        }

        public static string GetString(string name)
        {
            // A missing key yields null from ResourceManager, and the ToUpper and ToLower calls
            // below then throw NullReferenceException.
            return Translator.Instance[name];
        }

        public static string GetStringToUpper(string name)
        {
            return ResxHelper.GetString(name).ToUpper();
        }

        public static string GetStringToLower(string name)
        {
            return ResxHelper.GetString(name).ToLower();
        }
    }
}
