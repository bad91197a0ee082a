namespace TELRIVIA.MLV5.Effects
{
    public class InvertBlackWhiteEffect : System.Windows.Media.Effects.ShaderEffect
    {
    }
}
