using System;
using System.Threading.Tasks;
using SysaRen.Core.Interfaces;
using SysaRen.Core.LibrariesConfig;
using SysaRen.Core.Windows.Syncs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SysaRen.Core.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyncPage : ContentPage
    {
        /// <summary>
        /// OneTime binding means later changes to these labels are not pushed to controls already
        /// bound.
        /// </summary>
        public static readonly BindableProperty SuccessItemsLabelProperty =
          BindableProperty.Create(propertyName: nameof(SuccessItemsLabel), returnType: typeof(string), declaringType: typeof(ContentPage), defaultValue: default(string), defaultBindingMode: BindingMode.OneTime);

        public static readonly BindableProperty FailedItemsLabelProperty =
        BindableProperty.Create(propertyName: nameof(FailedItemsLabel), returnType: typeof(string), declaringType: typeof(ContentPage), defaultValue: default(string), defaultBindingMode: BindingMode.OneTime);

        public static readonly BindableProperty ConflictItemsLabelProperty =
        BindableProperty.Create(propertyName: nameof(ConflictItemsLabel), returnType: typeof(string), declaringType: typeof(ContentPage), defaultValue: default(string), defaultBindingMode: BindingMode.OneTime);
        public string SuccessItemsLabel
        {
            get => (string)GetValue(SuccessItemsLabelProperty);
            set => SetValue(SuccessItemsLabelProperty, value);
        }

        public string FailedItemsLabel
        {
            get => (string)GetValue(FailedItemsLabelProperty);
            set => SetValue(FailedItemsLabelProperty, value);
        }

        public string ConflictItemsLabel
        {
            get => (string)GetValue(ConflictItemsLabelProperty);
            set => SetValue(ConflictItemsLabelProperty, value);
        }

        public SyncPage()
        {
            InitializeComponent();

            // The page is its own binding context so the XAML can bind to the three item label
            // properties declared here.
            BindingContext = this;

            SyncServiceIconImageView.Source = AppConfig.SyncService.GetImageSourceIcon();
        }

        protected override void OnAppearing()
        {
            // The returned task is not awaited, so the page stays responsive while the sync runs;
            // the sync restarts each time the page appears.
            ExecuteAsync();
        }

        private Task ExecuteAsync()
        {
            // Task.Factory.StartNew with an async lambda returns a Task<Task>, so the returned
            // task completes once the lambda reaches its first await, not when the sync finishes;
            // exceptions thrown after that await never surface through it.
            return Task.Factory.StartNew(async () =>
            {
                try
                {
                    await LoadingFrame.ShowAsync(translateX: 10, rotate: 5,
                                delaySec: 1000, source: AppConfig.SyncService.Service.GetImageSourceIcon(), loop: true, enableTap: false, blurView: false);

                    var result = await AppConfig.SyncService.Service.SyncAllAsync();

                    // Label and list updates must run on the UI thread because the sync continues
                    // on a pool thread after the awaits.
                    DepenceLib.UIThread(this, () =>
                    {
                        StartModeLabel.Text = "Tipo: " + (result.IsInitializeMode ? "Inicializando" : "Normal");
                        StartTimeLabel.Text = "Início: " + result.StartTime.ToString("dd/MM/yyyy HH:mm:ss");
                        // EndTime is nullable; a sync with no end time shows "-" instead of
                        // throwing on .Value.
                        EndTimeLabel.Text = "Fim: " + (result.EndTime == null ? "-" : result.EndTime.Value.ToString("dd/MM/yyyy HH:mm:ss"));
                        IsReadyMessage.IsVisible = !result.IsNotReady;
                        // Each header message and its list share the same count test, so an empty
                        // queue hides both the heading and the list together.
                        HaveSuccessItemsMessage.IsVisible = result.SuccessQueues.Count > 0;
                        HaveFailedItemsMessage.IsVisible = result.FailedQueues.Count > 0;
                        HaveConflictItemsMessage.IsVisible = result.ConflictItems.Count > 0;

                        SuccessItemsFlowListView.IsVisible = result.SuccessQueues.Count > 0;
                        FailedItemsFlowListView.IsVisible = result.FailedQueues.Count > 0;
                        ConflictItemsFlowListView.IsVisible = result.ConflictItems.Count > 0;

                        SuccessItemsFlowListView.FlowItemsSource = result.SuccessQueues;
                        FailedItemsFlowListView.FlowItemsSource = result.FailedQueues;
                        ConflictItemsFlowListView.FlowItemsSource = result.ConflictItems;
                    });
                }
                catch (Exception)
                {
                    throw;
                }
            });
        }

    }
}
