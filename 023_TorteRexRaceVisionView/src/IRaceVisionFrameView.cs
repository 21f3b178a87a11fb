/*
 * Contract for pages that a hosting frame notifies as they are shown or left.
 */
namespace TorteRex.RaceVision.View
{
    public interface IRaceVisionFrameView
    {
        void NavigateTo();
        void NavigateAway();
    }
}
