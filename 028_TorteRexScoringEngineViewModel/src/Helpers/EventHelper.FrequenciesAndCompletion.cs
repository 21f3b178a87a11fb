/*
 * Wraps FPV frequency data in view models and recomputes whether events are complete. The batch
 * completion pass loads all active events, active rounds and race class settings once, splits them
 * by event and runs the core check on each event. The single-event overload loads only that
 * event's ordered rounds and settings. The core check writes IsComplete back through the
 * DataManager only when it changes, and queues final results whenever the event evaluates
 * complete. Final-result generation is dispatched by event type.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Documents;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
	public static partial class EventHelper
	{   
		/// <summary>
		/// Each frequency is wrapped in input order, and every view model shares the same seats
		/// view model; an empty list yields an empty collection.
		/// </summary>
		public static ObservableCollection<FPVFrequencyViewModel> LoadFPVFrequnciesIntoFPVFrequencyViewModels(EventSeatsViewModel eventSeatsViewModel, List<FPVFrequency> fpvFrequencies)
		{
			ObservableCollection<FPVFrequencyViewModel> fpvFreqViewModels = new ObservableCollection<FPVFrequencyViewModel>();
			foreach (FPVFrequency fpvFrequency in fpvFrequencies)
			{
				FPVFrequencyViewModel fpvFreqViewModel = new FPVFrequencyViewModel(eventSeatsViewModel, fpvFrequency);
				fpvFreqViewModels.Add(fpvFreqViewModel);
			}
			return fpvFreqViewModels;
		}
		public static ObservableCollection<EventFPVFrequencyViewModel> LoadEventFPVFrequenciesIntoEventFPVFrequencyViewModels(long eventLID, EventSeatsViewModel eventSeatsViewModel, IEventFPVFrequencyChangable iEventFPVFrequencyChangable)
		{
			ObservableCollection<EventFPVFrequencyViewModel> eventFpvFreqViewModels = new ObservableCollection<EventFPVFrequencyViewModel>();
			// ToList materializes the query before any view model is built.
			foreach (EventFPVFrequency eventFpvFrequency in ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLID(eventLID).ToList())
			{                
				EventFPVFrequencyViewModel eventFpvFreqViewModel = new EventFPVFrequencyViewModel(eventSeatsViewModel, eventFpvFrequency, iEventFPVFrequencyChangable);
				eventFpvFreqViewModels.Add(eventFpvFreqViewModel);
			}
			return eventFpvFreqViewModels;
		}
		/// <summary>
		/// Returns how many events had their flag flipped, in either direction; for example, with
		/// three active events of which one changes, the result is 1.
		/// </summary>
		public static long UpdateAllEventsIsComplete()
		{  
			List<Model.Event> events = ScoringEngineGlobal.DataManager.GetEventsActive();
			if (events.Count == 0)
				return 0;

            List<Model.Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActive();
            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettings();
			int updatedCount = 0;
			foreach (Model.Event trackEvent in events)
			{
			    // Rounds and settings are fetched once and filtered in memory here, so there is no
			    // query per event.
			    List<Model.EventRaceClassSetting> eventRaceClassSettingsForEvent = eventRaceClassSettings.Where(x => x.EventLID == trackEvent.LID).ToList();
                List<Model.Round> roundsForEvent = rounds.Where(x => x.EventLID == trackEvent.LID).ToList();
				// The flag is captured first because the call below may overwrite
				// trackEvent.IsComplete.
				bool originalValue = trackEvent.IsComplete;
				bool updatedValue = UpdateEventCheckIsComplete(trackEvent, eventRaceClassSettingsForEvent, roundsForEvent);
				if (originalValue != updatedValue)
					updatedCount++;
			}
			return updatedCount;
		}
		public static bool UpdateEventCheckIsComplete(long eventLID)
		{
            Model.Event trackEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            List<Model.Round> roundsForEvent = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            List<Model.EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            return UpdateEventCheckIsComplete(trackEvent, eventRaceClassSettings, roundsForEvent);
        }
		public static bool UpdateEventCheckIsComplete(Model.Event trackEvent, List<Model.EventRaceClassSetting> eventRaceClassSettings, List<Model.Round> roundsForEvent)
		{
			// An event with no rounds is always reported incomplete, is saved only if it was
			// previously marked complete, and queues no results.
			if (roundsForEvent.Count == 0)
			{
				// no rounds to complete
				if (trackEvent.IsComplete)
				{
					trackEvent.IsComplete = false;
					ScoringEngineGlobal.DataManager.UpdateEvent(trackEvent);
				}
				return trackEvent.IsComplete;
			}

			bool eventIsComplete = true;
			switch (trackEvent.Type)
			{
				// The event needs at least one Main round, and every round must be complete. Each
				// Main round also needs its bracket's last main complete for the event's race
				// classes. The loop stops at the first failure.
				case EventType.QualifyToMain:
					if (!roundsForEvent.Any(x => x.Type == RoundType.Main))
					{
						// no main rounds to complete
						eventIsComplete = false;
						break;
					}

					foreach (Round round in roundsForEvent)
					{
                        if (!round.IsComplete)
						{
							eventIsComplete = false;
							break;
						}
						if (round.Type == RoundType.Main)
						{
							// The race class id list is rebuilt for every Main round.
							bool isRoundBracketLastMainComplete = BracketHelper.IsRoundBracketLastMainComplete(round.LID, eventRaceClassSettings.Select(x => x.RaceClassLID).ToList());
							if (!isRoundBracketLastMainComplete)
							{
                                eventIsComplete = false;
                                break;
                            }
                        }
					}
					break;
				// The count of Qualify rounds must reach QualifyingRoundsToComplete; for example,
				// 2 rounds against 3 required means incomplete. After that, every round must be
				// complete.
				case EventType.QualifyToMainAdvance:
				case EventType.BestQualifierPerClass:
					if (roundsForEvent.Count(x => x.Type == RoundType.Qualify) < trackEvent.QualifyingRoundsToComplete)
					{
						eventIsComplete = false;
						break;
					}
					foreach (Round round in roundsForEvent)
					{
                        if (!round.IsComplete)
							eventIsComplete = false;
					}
					break;
				// Any other event type never counts as complete.
				default:
					eventIsComplete = false;
					break;
			}
			if (trackEvent.IsComplete != eventIsComplete)
			{
				trackEvent.IsComplete = eventIsComplete;
				ScoringEngineGlobal.DataManager.UpdateEvent(trackEvent);
			}
			// Results are queued on every call that finds the event complete, even when the stored
			// flag did not change.
			if (eventIsComplete)
			{
				CloudHelper.QueueFinalResults(trackEvent.LID);
            }


			return trackEvent.IsComplete;
        }

        /// <summary>
        /// Returns an empty list if the event is not found or its type has no branch below, as with
        /// QualifyToMainAdvance. isCompleteRequired is passed only to the QualifyToMain path.
        /// </summary>
        public static List<FinalResult> GenerateFinalResultsForEvent(long eventLID, bool isCompleteRequired)
        {
            List<FinalResult> finalResults = new List<FinalResult>();
            Model.Event trackEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
			if (trackEvent == null)
				return finalResults;
            EventType type = trackEvent.Type;
            switch (type)
            {
                case EventType.QualifyToMain:
                    finalResults = GenerateFinalResultsForEventQualifyToMain(eventLID, isCompleteRequired);
                    break;
                case EventType.BestQualifierPerClass:
                    finalResults = GenerateFinalResultsForEventBestQualifierPerClass(eventLID);
                    break;
            }
            return finalResults;
        }
    }
}
