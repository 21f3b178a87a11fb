/*
 * A race class with a key and an active flag. Its name, colour and notes start as empty strings,
 * although they are declared nullable.
 */
namespace TorteRex.DeviceCenter.Objects.Methods;

public class RaceClass
{
    public long LID { get; set; }
    public bool IsActive { get; set; }
    public string? Name { get; set; } = "";
    public string? Color { get; set; } = "";
    public string? Notes { get; set; } = "";
}
