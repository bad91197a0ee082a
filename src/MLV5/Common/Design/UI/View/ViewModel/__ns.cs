namespace TELRIVIA.MLV5.Common.Design.UI.View.ViewModel
{
    internal class __ns
    {
    }
}
