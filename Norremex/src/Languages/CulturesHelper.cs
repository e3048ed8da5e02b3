namespace Norremex.Languages
{
    /// <summary>
    /// The app's languages. English is the one there is: App.xaml's xmlLanguageProvider holds it.
    /// </summary>
    public class CulturesHelper
    {
    }
}
