namespace TorteRex.Cloud.Objects.Constants
{
    /// <summary>
    /// Third-party membership kinds the registration API looks drivers up by (membership_type).
    /// </summary>
    public enum MembershipType : long
    {
        AmericanMotorcyclistAssociation = 1
    }
}
