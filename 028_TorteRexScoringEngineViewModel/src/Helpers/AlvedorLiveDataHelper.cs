/*
 * Starts the Alvedor broadcast worker only after three checks pass: the user must have Alvedor
 * JSON available, a forced login must allow broadcasting, and the app must not be running as a
 * child. The last two checks can show an error prompt; the first returns silently whatever
 * showErrorPrompt says.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.ServiceModel.Syndication;
using System.ServiceModel;
using TorteRex.Broadcasting;
using System.Windows;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class AlvedorLiveDataHelper
    {
        public static void StartLiveData(bool showErrorPrompt)
        {
            if (!AccountOverrideHelper.IsAlvedorJSONAvailable(ScoringEngineGlobal.UserName))
                return;

            if(ScoringEngineGlobal.IsForcedLoginMode && !ScoringEngineGlobal.AllowForcedLoginBroadcasting)
            {
                if(showErrorPrompt)
                    ScoringEngineGlobal.ShowErrorMessage("Start Broadcast Error", "Broadcasting is not available on a forced login.");
                return;
            }

            if (ScoringEngineGlobal.IsChild)
            {
                if (showErrorPrompt)
                    ScoringEngineGlobal.ShowErrorMessage("Start Broadcast Error", "Broadcasting is not available while running in child mode.");
                return;
            }

            // Reached only when every check above has passed.
            ScoringEngineGlobal.AlvedorBroadcastWorker.BroadcastStart();
        }
    }
}
