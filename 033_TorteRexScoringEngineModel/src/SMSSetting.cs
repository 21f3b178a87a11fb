using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// SMS automation rules.
/// </summary>
[Table("SMSSetting")]
public class SMSSetting
{
	/// <summary>Primary key.</summary>
	[Key]
	public long LID { get; set; }

	/// <summary>
	/// When <c>true</c>, an SMS is sent automatically when a practice session finishes.
	/// </summary>
	public bool IsAutomaticSMSOnPracticeSessionFinish { get; set; }

	/// <summary>
	/// When <c>true</c>, an SMS is sent automatically when a practice session is edited and saved.
	/// </summary>
	public bool IsAutomaticSMSOnPracticeSessionEditSave { get; set; }

	/// <summary>
	/// When <c>true</c>, an SMS is sent automatically on bump-ups.
	/// </summary>
	public bool IsAutomaticSMSOnBumpUps { get; set; }

	/// <summary>
	/// When <c>true</c>, an SMS is sent automatically when a race finishes.
	/// </summary>
	public bool IsAutomaticSMSOnRaceFinish { get; set; }

	/// <summary>
	/// When <c>true</c>, an SMS is sent automatically when a race is edited and saved.
	/// </summary>
	public bool IsAutomaticSMSOnRaceEditSave { get; set; }
}
