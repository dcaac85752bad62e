// Stand-in for Rg.Plugins.Popup's PopupNavigation (Rg.Plugins.Popup.Services, .Contracts, .Extensions): a
// real stack of popup pages above the current page; pushing shows a page (appearing), removing hides it
// (disappearing). Only the members SysaRen calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    internal static class PopupPageExtensions
    {
        // A shown popup belongs to the application, so its resource lookups and alerts work.
        internal static void Show(this PopupPage page)
        {
            if (Application.Current != null)
                page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        internal static void Hide(this PopupPage page) => page.SendDisappearing();
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack => _stack.AsReadOnly();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            _stack.Add(page);
            page.Show();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            return _stack.Count == 0 ? Task.CompletedTask : RemovePageAsync(_stack[_stack.Count - 1], animate);
        }

        public Task PopAllAsync(bool animate = true)
        {
            while (_stack.Count > 0)
                RemovePageAsync(_stack[_stack.Count - 1], animate);
            return Task.CompletedTask;
        }

        /// <summary>A page that is not on the stack is left alone (callers compare the stack's count).</summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (_stack.Remove(page))
                page.Hide();
            return Task.CompletedTask;
        }
    }
}
