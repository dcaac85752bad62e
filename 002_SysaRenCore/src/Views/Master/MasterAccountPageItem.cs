using Xamarin.Forms;

namespace SysaRen.Core.Views.Master
{
    /// <summary>
    /// One entry of the account panel of the side menu. Title is bindable because the menu gives it
    /// a localised binding.
    /// </summary>
    public class MasterAccountPageItem : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(MasterAccountPageItem));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string IconSource { get; set; }

        public int Id { get; set; }
    }
}
