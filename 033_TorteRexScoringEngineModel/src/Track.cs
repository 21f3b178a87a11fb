/*
 * Maps one row of the Track table: identity keys, name, time zone, length and layout-change date.
 * It also holds navigation collections for the events, practice sessions, decoders, filters,
 * sectors, segments and GPS objects tied to the track.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model
{
	[Table("Track")]
	public class Track
	{
		/// <summary>
		/// Every collection starts as an empty HashSet, so a new Track can take children without
		/// null checks.
		/// </summary>
		public Track()
		{
			Events = new HashSet<Event>();
			PracticeSessions = new HashSet<PracticeSession>();
			TrackDecoders = new HashSet<TrackDecoder>();
			TrackDecoderPassingFilters = new HashSet<TrackDecoderPassingFilter>();
			TrackDecoderSectors = new HashSet<TrackDecoderSector>();
			TrackDecoderSegment = new HashSet<TrackDecoderSegment>();
			TrackGPSObjects = new HashSet<TrackGPSObject>();
		}

		[Key]
		public long LID { get; set; }

		/// <summary>
		/// LID is the key; ID and AlvedorID are nullable and separate from it.
		/// </summary>
		public long? ID { get; set; }

		public long? AlvedorID { get; set; }

		public Guid GUID { get; set; }

		public bool IsActive { get; set; }

		[Required]
		[StringLength(50)]
		public string Name { get; set; }

		/// <summary>
		/// Unlike Name, this has no Required or StringLength attribute, so the model puts no limit
		/// on it.
		/// </summary>
		public string TimeZoneID { get; set; }

		/// <summary>
		/// Soft FK to GlobalTrackType.ID. Nullable.
		/// </summary>
		public long? GlobalTrackTypeID { get; set; }

		public DateTime LastLayoutChangeDate { get; set; }

		/// <summary>
		/// Stored as a decimal, and no attribute sets its precision or range.
		/// </summary>
		public decimal LengthMeters { get; set; }

		/// <summary>
		/// Navigation to the global track type, keyed by GlobalTrackTypeID.
		/// </summary>
		public virtual GlobalTrackType GlobalTrackType { get; set; }

		public virtual ICollection<Event> Events { get; set; }

		public virtual ICollection<PracticeSession> PracticeSessions { get; set; }

		public virtual ICollection<TrackDecoder> TrackDecoders { get; set; }

		public virtual ICollection<TrackDecoderPassingFilter> TrackDecoderPassingFilters { get; set; }

		public virtual ICollection<TrackDecoderSector> TrackDecoderSectors { get; set; }

		/// <summary>
		/// This collection of TrackDecoderSegment has a singular name, unlike its plural siblings,
		/// and renaming it changes the navigation property name.
		/// </summary>
		public virtual ICollection<TrackDecoderSegment> TrackDecoderSegment { get; set; }

		public virtual ICollection<TrackGPSObject> TrackGPSObjects { get; set; }
	}
}
