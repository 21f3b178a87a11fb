/*
 * Drawing modes of the GPS map; zero, the default, is SelectionMode.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum GPSMapMode
    {
        SelectionMode = 0,
        DrawCourseMode = 1,
        DrawTimelineMode = 2,
        DrawFenceMode = 3
    }
}
