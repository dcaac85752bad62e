// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity: hosts the Forms application in an
// activity, sends it start, sleep and resume from the activity's life cycle, shows its pages (ShownPages) and
// hands it the back key.
using System.Linq;
using AndroidX.AppCompat.App;
using SysaRen.Stubs.Android;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : AppCompatActivity
    {
        Application application;
        ShownPages pages;
        bool started;
        bool sleeping;

        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            this.application = application;
            // As the platform's SetPage does, a new main page comes with a new navigation model: the modal pages go.
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    for (var n = application.MainPage?.Navigation.ModalStack.Count ?? 0; n > 0; n--)
                        application.MainPage.Navigation.PopModalAsync(false);
            };
            pages = new ShownPages(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null || started) return;
            started = true;
            application.SendStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application == null) return;
            pages.Active = true;
            if (!sleeping) return;
            sleeping = false;
            application.SendResume();
            pages.Resume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application == null) return;
            sleeping = true;
            pages.Pause();
            application.SendSleep();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (pages != null) pages.Active = false;
        }

        /// <summary>The page in front (the top modal page, else the main page) handles back first; if it does not, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            var page = application?.MainPage?.Navigation.ModalStack.LastOrDefault() ?? application?.MainPage;
            if (page != null && page.SendBackButtonPressed()) return;
            base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
    }

    /// <summary>The renderer that draws an Entry as an Android EditText (Control) once an element is set.</summary>
    public class EntryRenderer : global::Android.Views.View
    {
        public Entry Element { get; private set; }
        public FormsEditText Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (Entry)element;
            OnElementChanged(new ElementChangedEventArgs<Entry>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement != null && Control == null)
                Control = new FormsEditText();
        }
    }
}
