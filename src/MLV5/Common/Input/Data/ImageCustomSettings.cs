namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class ImageCustomSettings : MLDataBase
    {
    }
}
