namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class InputFontSettings : MLDataBase
    {
        public object /*?*/ FontSize { get; set; }
        public string Win32FamilyName { get; set; }
    }
}
