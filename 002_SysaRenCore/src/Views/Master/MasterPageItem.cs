using System;
using Xamarin.Forms;

namespace SysaRen.Core.Views.Master
{
    /// <summary>
    /// One entry of the side menu. Title is bindable because the menu gives it a localised binding.
    /// </summary>
    public class MasterPageItem : BindableObject
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(MasterPageItem));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }
    }
}
