namespace TorteRex.Cloud.Objects.Enums.Notification
{
    /// <summary>
    /// The type code sent with NotificationSendSMSRequest; the rental screens send 2.
    /// </summary>
    public enum NotificationSMSType
    {
        TimingChipRental = 2,
    }
}
