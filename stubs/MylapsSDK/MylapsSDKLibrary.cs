// Stands in for the MYLAPS SDK's MylapsSDKLibrary (the wrapper's enums), with the values 021 names.
namespace MylapsSDK
{
    public static class MylapsSDKLibrary
    {
        public enum MDP_NOTIFY_TYPE
        {
            INSERTED,
            UPDATED,
            DELETED
        }

        public enum CONNECTIONSTATE
        {
            DISCONNECTED,
            CONNECTING,
            CONNECTED,
            CONNECTIONFAILED,
            ERRORSTATE,
            SOMEDEVICESOFFLINE
        }

        public enum MTAEVENTDATA
        {
            MTAEVENTDATA_PASSINGS,
            MTAEVENTDATA_DEVICESTATUS,
            MTAEVENTDATA_IOEVENTS,
            MTAEVENTDATA_LOOPSTATUS,
            MTAEVENTDATA_MARKERS,
            MTAEVENTDATA_TEMPERATURES,
            MTAEVENTDATA_SERVERSTATUS,
            MTAEVENTDATA_DRIVERS,
            MTAEVENTDATA_IDENTCONFIGS,
            MTAEVENTDATA_TRANSPONDERS,
            MTAEVENTDATA_HEARTBEAT
        }

        public enum MTAOBJECTDATA
        {
            MTAOBJECTDATA_CUSTOMCONTAINERS,
            MTAOBJECTDATA_DEVICECONTAINERS,
            MTAOBJECTDATA_DEVICESTATUS,
            MTAOBJECTDATA_IOTERMINALS,
            MTAOBJECTDATA_LOOPS,
            MTAOBJECTDATA_LOOPSTATUS,
            MTAOBJECTDATA_TRANSPONDER
        }
    }
}
