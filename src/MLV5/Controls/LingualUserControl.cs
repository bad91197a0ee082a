namespace TELRIVIA.MLV5.Controls
{
    public class LingualUserControl : System.Windows.Controls.UserControl
    {
    }
}
