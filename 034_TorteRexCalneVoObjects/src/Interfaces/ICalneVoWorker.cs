/*
 * Declares what a CalneVo sync worker exposes: settable connection settings, read-only status and
 * counters, lifecycle and batch hand-off methods, one request method per API call, and four
 * events. All four events are plain EventHandler, so any payload reaches a handler typed as
 * EventArgs and must be cast to a concrete args class before its fields can be read.
 */
using TorteRex.CalneVo.Objects.Methods.Chapter.FindChapterFromApiKey;
using TorteRex.CalneVo.Objects.Methods.CalneVoBatch;
using TorteRex.CalneVo.Objects.Methods.Race.AssignSlot;
using TorteRex.CalneVo.Objects.Methods.Race.CaptureRegionalRaceResult;
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;
using TorteRex.CalneVo.Objects.Methods.Race.RaceList;
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;

namespace TorteRex.CalneVo.Objects.Interfaces
{
    public interface ICalneVoWorker
    {
        string CalneVoAPIURI { get; set; }
        bool IsOn { get; set; }
        string APIKey { get; set; }
        int SyncSpeed { get; set; }
        bool IsOffForRacing { get; set; }

        bool IsActive { get; }
        bool IsAPIKeyVerified { get; }
        long CalneVoSyncsLeft { get; }
        long CalneVoSyncsInProgress { get; }
        CalneVo.Objects.Enums.CalneVoStatus CalneVoStatus { get; }
        string ErrorMessage { get; }

        void Start();
        void ApplyExternalMessage(string errorMessage, Enums.CalneVoStatus calneVoStatus);
        /// <summary>
        /// The list parameter is nullable, so an implementation has to accept a call with no items;
        /// the remaining-sync count arrives as a separate long.
        /// </summary>
        void SupplyBatch(long cloudSyncsLeft, List<CalneVoBatchRequestItem>? calneVoBatchRequestItems);
        void SignalBatchCompleteProcessingDone();
        void Shutdown();

        /// <summary>
        /// The first three request methods declare nullable returns; the last three do not.
        /// </summary>
        public FindChapterFromApiKeyResponse? SendFindChapterFromApiKeyRequest(FindChapterFromApiKeyRequest findChapterFromApiKeyRequest);
        /// <summary>
        /// Paging values, ids, cycle, heat and slot are passed as separate arguments, not inside
        /// the request objects, which hold only keys and data.
        /// </summary>
        public RaceListResponse? SendRaceListRequest(RaceListRequest raceListRequest, int currentPage, int pageSize);
        public RaceViewResponse? SendRaceViewRequest(RaceViewRequest raceViewRequest, int id);
        public GetAdditionalRoundsResponse SendGetAdditionalRoundsRequest(GetAdditionalRoundsRequest getAdditionalRoundsRequest, int id, int startFromRound);
        public CaptureRegionalRaceResultResponse SendCaptureRegionalRaceResultRequest(CaptureRegionalRaceResultRequest captureRegionalRaceResultRequest, int id);
        public AssignSlotResponse SendAssignSlotRequest(AssignSlotRequest assignSlotRequest, int id, int cycle, int heat, int slot);


        event EventHandler? SyncStatusChanged;
        event EventHandler? RequestBatch;
        event EventHandler? SyncUpdate;
        event EventHandler? BatchComplete;
    }
}
