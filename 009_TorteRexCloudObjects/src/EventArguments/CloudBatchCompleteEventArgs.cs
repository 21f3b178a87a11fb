/*
 * EventArgs payload that hands handlers a list of CloudBatchResponseDataItem values, null until
 * assigned.
 */
using TorteRex.Cloud.Objects.Methods;
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.EventArguments;

public class CloudBatchCompleteEventArgs : EventArgs
{
    public List<CloudBatchResponseDataItem> CloudBatchResponseDataItems { get; set; }
}
