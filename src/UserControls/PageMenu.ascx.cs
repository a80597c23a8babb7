public partial class UserControls_PageMenu : System.Web.UI.UserControl
{
    private string strCurrentMenu = "";

    /// <summary>Marks the entry of that name as the current one</summary>
    public void CreatePageMenu(string strMenuName)
    {
        strCurrentMenu = strMenuName;
    }

    protected string MenuClass(string strMenuName)
    {
        // Exact, case-sensitive match against the name given to CreatePageMenu.
        return strMenuName == strCurrentMenu ? "Current" : "";
    }
}
