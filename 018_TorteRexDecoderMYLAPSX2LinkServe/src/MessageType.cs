namespace TorteRex.Decoder.MYLAPSX2LinkServer.Protocol;

/// <summary>
/// Contains all messages types of the X2LinkManager protocol.
/// </summary>
public enum MessageType
{
	/// <summary>
	/// Notifies the user of an error. Often used when incorrect parameters are sent or for example requested files are not available.
	/// Both the type (string) and details (string) tags hold additional information. 
	/// The structure of the JSON message is as follows:
	/// "error":{"type":"&lt;NAME OF ERROR&gt;","details":"&lt;ADDITIONAL INFO&gt;","message":&lt;INCOMING BROADCAST MESSAGE&gt;}
	/// </summary>
	Error = 21,

	/// <summary>
	/// Sent by the X2 Link Manager at the beginning of a connection to verify it is properly connected with a XML2 Link and related information. 
	/// Command “getserverinfo” in section Access Level: “Standard” can request this message. The welcome message has the following structure:
	/// "welcome": {"clientid": &lt;ID OF CONNECTED CLIENT&gt;,"expirationdate": &lt;EXPIRATION DATE OF SOFTWARE LICENSE&gt;,"protocolversion": &lt;PROTOCOL VERSION OF X2
	/// LINK MANAGER&gt;,"expirationdaysleft": &lt;NUMBER OF DAYS UNTIL SOFTWARE LICENSE EXPIRES&gt;}
	/// </summary>
	Welcome = 14,

	/// <summary>
	/// This message is related to the broadcast message, call server. Both the broadcast message and server message make it possible to request the specified
	/// server another client is currently connected to, to complete the broadcast message request. The server message is formatted as follows:
	/// "server":"&lt;ADDRESS OF TORTEREX SERVER&gt;"
	/// </summary>
	Server = 37,

	/// <summary>
	/// Data structure for GPS Timing Clock (not yet implemented). The timestamp can be updated via the command line. Its structure is formatted as follows:
	/// "timestamp":{"user":&lt;SPECIAL CLOCK&gt;,"time":&lt;MOST RECENT TIME UPDATE&gt;}
	/// </summary>
	Timestamp = 29,

	/// <summary>
	/// Notification for the customer, not yet implemented.
	/// </summary>
	Notification = 44,

	/// <summary>
	/// The message structure to re-subscribe a connected client to a new selection. The following syntax is used:
	/// "subscribe":[&lt;X2LINKMANAGER MESSAGE&gt;,&lt;X2LINKMANAGER MESSAGE&gt;, ...]
	/// </summary>
	Subscribe = 27,

	/// <summary>
	/// A response to the message about server information request. For further information see the chapter on formatting information messages.
	/// The serve information message, which includes firmware, license end date, server name, and Mac address, uses the following format:
	/// "serverinformation":{"model":"&lt;MODEL NAME OF SERVER&gt;","name":
	/// "&lt;SELECTED NAME OF SERVER&gt;","serverversion": "&lt;CURRENT VERSION OF SERVER’S SOFTWARE&gt;",
	/// "baselinkversion":"&lt;CURRENT VERSION OF BASELINK FIRMWARE&gt;","racelinkversion":
	/// "&lt;CURRENT VERSION OF RACELINK FIRMWARE&gt;","expirationdate":"&lt;EXPIRATION DATE OF SOFTWARE LICENSE&gt;","x2linkmanagerversion":
	/// "&lt;CURRENT VERSION OF X2LINK MANAGER SOFTWARE&gt;","macaddress":"&lt;MAC ADDRESS OF SERVER&gt;"}
	/// </summary>
	ServerInformation = 15,

	/// <summary>
	/// Sends or requests the RF link settings from the RaceLink. In the request command set the message structure simply reads: {cmd:linksettings}. 
	/// In the link settings message, the structure format is as follows: "linksettings":{"passphrase":"&lt;CODEWORD TO SECURE LINK&gt;","bandwidthmode":
	/// "&lt;LINK BANDWIDTH, 0 FOR LONG RANGE, 1 FOR MEDIUM RANGE, 2 FOR SHORT RANGE&gt;"}
	/// </summary>
	LinkSettings = 17,

	/// <summary>
	/// Sends or requests the global flag for the race (e.g. start the race, stop the race, finish the race...). In the request command set the message structure simply reads: {cmd:globalflag}. In the link settings message, the structure format is as follows: "globalflag":{"flag":&lt;GLOBAL FLAG USED IN RACE&gt;}. For more information see the section RX Message global flag.
	/// </summary>
	GlobalFlag = 16,

	/// <summary>
	/// Requests all connected BaseLinks. The structure of the message reads: {cmd:baselinkdiscover}. On the receiving end of the command you will
	/// see the following structure: "baselinkdiscover"
	/// </summary>
	BaseLinkDiscover = 19,

	/// <summary>
	/// Sent from the Manager to the client providing information about all BaseLinks in the system. The structure of the message is as follows:
	/// "baselinklist":{"action":"&lt;RESPONDING TO COMMAND baselinldiscover&gt;","list":
	/// [{"id":&lt;ID NUMBER OF BASELINK&gt;,"hostname":"&lt;HOST NAME&gt;","port":&lt;TCP NETWORK PORT&gt;,"name":"&lt;BASELINK NAME&gt;","tryconnect":&lt;TRY TO CONNECT TO HOSTNAME&gt;,"timeslice":&lt;GPS TIME SLICE&gt;,"mode":"&lt;CURRENT BASELINK MODE&gt;","connected":&lt;BASELINK CONNECTION STATUS&gt;},...],"time":&lt;X2LINK MANAGER TIMESTAMP&gt;}
	/// </summary>
	BaseLinkList = 1,

	/// <summary>
	/// This message type is called after a new BaseLink is added via command. The message structure reads as follows:
	/// "baselink": {"action":"&lt;ACTION TAKEN, ADD OR REMOVE&gt;","id":&lt;ID OF BASELINK&gt;}}
	/// </summary>
	BaseLink = 2,

	/// <summary>
	/// GPS information of BaseLink, not yet implemented. The structure of the information message reads as follows:
	/// "baselinkgpsinfo":{"id":&lt;BASE LINK ID&gt;,"lock":&lt;IS GPS LOCKED&gt;,"lat":&lt;GPS LATITUDE&gt;,"lon":&lt;GPS LONGITUDE&gt;,"time":&lt;GPS SYSTEM CLOCK TIME&gt;}
	/// </summary>
	BaseLinkGPSInfo = 5,

	/// <summary>
	/// Older BaseLink message, no longer in use.
	/// </summary>
	BaseLinkSpectrum = 3,

	/// <summary>
	/// Authenticate BaseLink and Serial number.
	/// </summary>
	Authenticate = 22,

	/// <summary>
	/// The track configuration message enables the user to save test driving track shapes (paths) as track configurations within the server and then switch quickly between configurations. An example track configuration message looks as follows: 
	/// "trackconfiguration":{"action":"&lt;DATA SEND OPTION&gt;","list":["private"],"current":"&lt;CURRENT TRACK CONFIGURATION&gt;","status":
	/// "&lt;ACTION RESPONSE&gt;","error":"&lt;ERROR MESSAGE&gt;","name":
	/// "&lt;TRACK CONFIGURATION NAME&gt;","info":"&lt;ADDITIONAL INFO&gt;"}
	/// </summary>
	TrackConfiguration = 20,

	/// <summary>
	/// Related to the geotrigger trigger only. The client sends a command with the request for the desired geotrigger to be set, and either an “add” or 
	/// “remove” instruction. After, upon a successful GPS crossing, the geotrigger message is sent back to the client with the time, unique ID (for storage), 
	/// geoline ID (the geotrigger ID), and, optionally, the name. The geotrigger message has the following structure:
	/// "geotrigger":{"id":&lt;UNIQUE ID&gt;,"geoline":&lt;GEOTRIGGER ID&gt;,"name":"&lt;NAME OF GEOTRIGGER&gt;","time":&lt;TIMESTAMP VALUE&gt;}
	/// </summary>
	Geotrigger = 11,

	/// <summary>
	/// Sends or requests the complete track configuration path.
	/// The message structure when requesting looks as follows: 
	/// {cmd:path,action:sendpath}
	/// The response to the request is then as follows
	/// "path":{"action":"sendpath","list":[{"id":&lt;ID NUM OF PATH&gt;,"name":"&lt;NAME OF PATH&gt;","width":&lt;WIDTH IN CM&gt;,"type":"&lt;LINE TYPE LACE OR POLY&gt;","coordinates":[&lt;GPS DATA&gt;,...]}...]}
	/// </summary>
	Path = 31,

	/// <summary>
	/// This message sends and requests the track configuration sectors. The command to receive all sectors as assigned follows this structure: 
	/// {cmd:sector,action:sendallsectors}
	/// The response follows the following overall structure: "sector":{"action":"sendallsectors",
	/// "list":[{"id":&lt;ID NUM OF SECTOR&gt;,"name":"&lt;NAME OF SECTOR&gt;",
	/// "shortname":"&lt;SHORT NAME OF SECTOR&gt;","flag":&lt;FLAG NUM OF SECTOR&gt;,"path":&lt;PATH NUMBER OF SECTOR&gt;,"start":&lt;DISTANCE FROM SECTOR TO START FINISH LINE&gt;,"coordinates":[&lt;GPS DATA&gt;,v]}...]}
	/// </summary>
	Sector = 32,

	/// <summary>
	/// The X2 Link Message flag message is used to send or request the flag status.
	/// The structure of the message request looks as follows: {cmd:flag,action:sendflag}
	/// The response to the request follows the following structure: "flag":{"time":&lt;TIMESTAMP AS INTEGER&gt;,"id":&lt;DRIVER ID NUM&gt;,"flag":&lt;FLAG,NUM&gt;}
	/// </summary>
	Flag = 33,

	/// <summary>
	/// Update Client list.
	/// </summary>
	clientlist = 23,

	/// <summary>
	/// Update of Marshal status.
	/// </summary>
	marshalstatus = 24,

	/// <summary>
	/// Marshal Flag Message (sends a request, update the status of a marshal).
	/// </summary>
	marshalflagrequest = 25,

	/// <summary>
	/// Marshal Flag Message (acknowledge).
	/// </summary>
	marshalflagacknowledge = 26,

	/// <summary>
	/// Marshal Flag Message (deny and device not authorised).
	/// </summary>
	marshalflagdeny = 46,

	/// <summary>
	/// MarshalSector list.
	/// </summary>
	flagpanellist = 34,

	/// <summary>
	/// MarshalSector configuration.
	/// </summary>
	flagpanel = 35,

	/// <summary>
	/// MarshalSector flag show (in Lieu/ View mode).
	/// </summary>
	flagpanelflagshown = 36,

	/// <summary>
	/// message to trigger factory reset on racelinks and send them to baselink-mode.
	/// </summary>
	racelinkreset = 30,

	/// <summary>
	/// Announce list.
	/// </summary>
	AnnounceList = 7,

	/// <summary>
	/// List of all active RaceLinks..
	/// </summary>
	ActiveList = 18,

	/// <summary>
	/// Message to reconfigure the RaceLink's time-slice. RaceLink provides status information e.g. to send or to set the track direction from RaceLink. 
	/// This status information is written bitwise into the CAN IDs message, and can be scheduled to be sent out periodically. 
	/// For the configuration of this racelink information the racelink message is evaluated
	/// </summary>
	RaceLink = 10,

	/// <summary>
	/// GPS.
	/// </summary>
	GPS = 8,

	/// <summary>
	/// Low level informations about RSSI behaviour.
	/// </summary>
	RSSI = 9,

	/// <summary>
	/// Status of the RaceLink module, including Battery.
	/// </summary>
	Status = 13,

	/// <summary>
	/// Message to get low-level information about the CAN Interface (also used to add own messages).
	/// </summary>
	CAN = 12,
	/// <summary>
	/// No message type: the default when a header carries none that maps.
	/// </summary>
	None = 0,
}
