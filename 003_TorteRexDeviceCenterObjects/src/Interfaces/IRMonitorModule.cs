/*
 * Extends IModule with a port number, race clock and flag values, and one method per record kind.
 * These range from heartbeat, init and setting records to competitor, run, class, race, practice,
 * passing and corrected finish records, each taking that record's fields.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System;

    /// <summary>
    /// Interface IRMonitorModule
    /// </summary>
    public interface IRMonitorModule : IModule
    {
        long PortNumber { get; set; }

        long LapsToGo { get; set; }

        TimeSpan TimeToGo { get; set; }

        TimeSpan RaceTime { get; set; }

        string FlagStatus { get; set; }

        void QueueHeartbeat();

        /// <summary>
        /// Two overloads share this name and differ at the third and last arguments. This one takes
        /// a string transponder number and ends with a long class number; the one below takes a
        /// long class number and ends with string additional data.
        /// </summary>
        void CompetitorInformation(string registrationNumber, string number, string transponderNumber, string firstName, string lastName, string nationality, long classNumber);

        void CompetitorInformation(string registrationNumber, string number, long classNumber, string firstName, string lastName, string nationality, string additionalData);

        void RunInformation(long uniqueNumber, string description);

        void ClassInformation(long uniqueNumber, string description);

        void SettingInformation(string description, string value);

        void RaceInformation(long position, string registrationNumber, long laps, TimeSpan totalTime);

        void PracticeQualifyingInformation(long position, string registrationNumber, long bestLap, TimeSpan bestLapTime);

        void InitRecord(TimeSpan timeOfDay, DateTime date);

        void PassingInformation(string registrationNumber, TimeSpan laptime, TimeSpan totalTime);

        void CorrectedFinishTimeInformation(string registrationNumber, string number, long laps, TimeSpan totalTime, TimeSpan correction);
    }
}
