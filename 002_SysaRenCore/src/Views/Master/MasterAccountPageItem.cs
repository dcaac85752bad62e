namespace SysaRen.Core.Views.Master
{
    /// <summary>
    /// One entry of the account panel of the side menu.
    /// </summary>
    public class MasterAccountPageItem : MasterPageItem
    {
        public int Id { get; set; }
    }
}
