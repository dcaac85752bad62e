using SysaRen.Services;
using SysaRen.Views;
using SysaRen.ViewModels;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using SysaRen.Core.Models;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter;
using SysaRen.MessageBoxModal;
using SysaRen.Core.Helpers;
using Xamarin.Forms;

namespace SysaRen
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Not read or set in this file.
        /// </summary>
        static CultureInfo ci = null;
        public App()
        {
            InitializeComponent();

            // Must be registered before AppShell is built, since its pages can resolve the store.
            DependencyService.Register<MockDataStore>();            

            MainPage = new AppShell();
        }

        protected override void OnStart()
        {
            // Runs off the UI thread so service lookups and reporting startup don't delay the
            // first screen; later code reading XamarinHelpers.misc or metrics may see them unset
            // until this finishes.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(10);
                XamarinHelpers.misc = DependencyService.Get<IMisc>();
                XamarinHelpers.metrics = DependencyService.Get<IMetricsServices>();
                AppCenter.Start("android=YOUR_APPCENTER_APP_SECRET;", typeof(Analytics), typeof(Crashes));
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

    }
}
