/*
 * Wraps the rentals list. Its row type comes from the RegistrationGetEventDriverRentalTransponders
 * namespace through the using directive, not from this file's namespace.
 */
using TorteRex.Cloud.Objects.Methods.RegistrationGetEventDriverRentalTransponders;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders
{
    public class RegistrationGetEventDriverRentalTranspondersResponse
    {
        public List<RegistrationGetEventDriverRentalTranspondersResponseRental> rentals { get; set; }
    }

    
}
