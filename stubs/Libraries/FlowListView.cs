// Stand-in for DLToolkit.Forms.Controls' FlowListView: SysaRen only initialises it at start.
namespace DLToolkit.Forms.Controls
{
    public static class FlowListView
    {
        /// <summary>The package's start-up registration; the stand-in has nothing to register.</summary>
        public static void Init()
        {
        }
    }
}
