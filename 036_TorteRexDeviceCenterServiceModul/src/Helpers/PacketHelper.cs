using System.IO;
using System.IO.Compression;
using System.Text.Json;
using TorteRex.DeviceCenter.Objects.Methods;

namespace TorteRex.DeviceCenter.Service.Module.Helpers
{
    /// <summary>
    /// Packs a request or response into a MethodPacket and back: PacketType is the contract's class
    /// name and PacketBytes its UTF-8 JSON, gzipped when compression is on. Both the service and its
    /// client use it, so the two sides read each other's packets.
    /// </summary>
    public static class PacketHelper
    {
        #region Fields
        private static readonly JsonSerializerOptions _jsonSerializerOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        #endregion Fields

        #region Methods
        public static MethodPacket Pack<T>(T contract, bool isCompressed)
        {
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(contract, _jsonSerializerOptions);
            if (isCompressed)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (GZipStream gZipStream = new GZipStream(memoryStream, CompressionLevel.Fastest))
                    {
                        gZipStream.Write(bytes, 0, bytes.Length);
                    }
                    bytes = memoryStream.ToArray();
                }
            }
            return new MethodPacket { PacketType = typeof(T).Name, PacketBytes = bytes };
        }

        /// <summary>
        /// Gzipped bytes are told apart by their magic number (JSON never starts with 0x1F), so the
        /// reader needs no flag from the sender.
        /// </summary>
        public static T Unpack<T>(MethodPacket methodPacket)
        {
            byte[] bytes = methodPacket.PacketBytes ?? new byte[0];
            if (bytes.Length == 0)
            {
                return default(T);
            }
            if (bytes.Length > 1 && bytes[0] == 0x1F && bytes[1] == 0x8B)
            {
                using (GZipStream gZipStream = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    gZipStream.CopyTo(memoryStream);
                    bytes = memoryStream.ToArray();
                }
            }
            return JsonSerializer.Deserialize<T>(bytes, _jsonSerializerOptions);
        }
        #endregion Methods
    }
}
