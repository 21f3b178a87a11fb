// Live GPS page: talks to the TorteRex Service module's hub at {SERVICE_IP}:{SERVICE_PORT} with the
// SignalR JSON protocol over a WebSocket. Each packet is a MethodPacket: PacketType names the
// contract, PacketBytes holds its JSON (base64 on the wire).
(function () {
    var RECORD_SEPARATOR = String.fromCharCode(0x1e);
    var API_VERSION = 1;
    var APPLICATION_TYPE_BROWSER = 7;
    var hubUrl = "ws://{SERVICE_IP}:{SERVICE_PORT}/InternalHub";
    var socket = null;
    var pingTimer = null;

    function setStatus(text) {
        document.getElementById("status").textContent = text;
    }

    function toBase64(contract) {
        return btoa(unescape(encodeURIComponent(JSON.stringify(contract))));
    }

    function fromBase64(text) {
        return JSON.parse(decodeURIComponent(escape(atob(text))));
    }

    function sendPacket(packetType, contract) {
        var message = { type: 1, target: "Request", arguments: [{ PacketType: packetType, PacketBytes: toBase64(contract) }] };
        socket.send(JSON.stringify(message) + RECORD_SEPARATOR);
    }

    function showDrivers(liveGPSDrivers) {
        var body = document.getElementById("drivers");
        body.innerHTML = "";
        (liveGPSDrivers || []).forEach(function (driver) {
            var row = document.createElement("tr");
            [driver.PermanentNumber, driver.Name, driver.Latitude, driver.Longitude, driver.SpeedKPH, driver.Timestamp].forEach(function (value) {
                var cell = document.createElement("td");
                cell.textContent = value === null || value === undefined ? "" : value;
                row.appendChild(cell);
            });
            body.appendChild(row);
        });
    }

    function onPacket(packet) {
        var packetType = packet.packetType || packet.PacketType;
        var contract = fromBase64(packet.packetBytes || packet.PacketBytes);
        switch (packetType) {
            case "LoginResponse":
                if (!contract.IsLoginAccepted) {
                    setStatus("Login refused: " + contract.Error);
                    return;
                }
                setStatus("Connected");
                sendPacket("LiveGPSMapRequest", {});
                sendPacket("LiveGPSDriverRequest", {});
                break;
            case "LiveGPSMapResponse":
                document.getElementById("track").textContent = contract.LiveGPSMap ? contract.LiveGPSMap.TrackName : "";
                break;
            case "LiveGPSDriverResponse":
                showDrivers(contract.LiveGPSDrivers);
                break;
        }
    }

    function onMessage(event) {
        event.data.split(RECORD_SEPARATOR).forEach(function (text) {
            if (text.length === 0) {
                return;
            }
            var message = JSON.parse(text);
            if (message.type === undefined) {
                // Handshake answer: log in as a live guest browser.
                sendPacket("LoginRequest", { APIVersion: API_VERSION, DeviceName: navigator.userAgent, ApplicationType: APPLICATION_TYPE_BROWSER, ClientOperatingSystem: 0, Password: "", IsLive: true });
            } else if (message.type === 1 && message.target === "Response") {
                onPacket(message.arguments[0]);
            } else if (message.type === 7) {
                socket.close();
            }
        });
    }

    function connect() {
        socket = new WebSocket(hubUrl);
        socket.onopen = function () {
            socket.send(JSON.stringify({ protocol: "json", version: 1 }) + RECORD_SEPARATOR);
            pingTimer = setInterval(function () { socket.send(JSON.stringify({ type: 6 }) + RECORD_SEPARATOR); }, 15000);
        };
        socket.onmessage = onMessage;
        socket.onclose = function () {
            clearInterval(pingTimer);
            setStatus("Disconnected; retrying...");
            setTimeout(connect, 5000);
        };
    }

    connect();
})();
