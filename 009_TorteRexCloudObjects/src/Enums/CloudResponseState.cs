namespace TorteRex.Cloud.Objects.Enums
{
    /// <summary>
    /// Values of the int state in a CloudResponse envelope; constants so callers compare the int
    /// directly.
    /// </summary>
    public static class CloudResponseState
    {
        public const int Success = 1;
    }
}
