namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Sections of the help view, zero to three, with Help as the default.
    /// </summary>
    public enum HelpViewNavigationOptionType
    {
        Help = 0,
        Logs = 1,
        Upload = 2,
        About = 3
    }
}
