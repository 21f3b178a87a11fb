/*
 * EventArgs that wraps an AccountValidateAccountSubscriptionTypeResponse, so handlers receive the
 * whole check result as one settable property.
 */
using TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType;
using System;

namespace TorteRex.Cloud.Objects.EventArguments;

public class PlanTypeCheckEventArgs : EventArgs
{
    public AccountValidateAccountSubscriptionTypeResponse AccountValidateAccountSubscriptionTypeResponse { get; set; }
}
