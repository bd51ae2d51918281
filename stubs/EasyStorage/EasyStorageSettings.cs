// A small working stand-in for EasyStorage's EasyStorageSettings and Language: the languages only chose the
// wording of the Xbox 360's storage prompts, which this machine does not show.
namespace EasyStorage
{
    public enum Language { English }

    public static class EasyStorageSettings
    {
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }
}
