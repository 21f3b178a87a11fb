/*
 * One rental row keyed by driver_id and class_id. rental_transponder_number is nullable, so a row
 * may have no number.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventDriverRentalTransponders
{
    public class RegistrationGetEventDriverRentalTranspondersResponseRental
    {
        public int driver_id { get; set; }
        public int class_id { get; set; }
        public int? rental_transponder_number { get; set; }
    }
}
