/*
 * Contract for view models that need an async initialization step.
 */
using System.Threading.Tasks;

namespace SysaRen.Core.ViewModels
{
    public interface IViewModelInitializer
    {
        Task InitializeAsync();
    }
}
