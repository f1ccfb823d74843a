/*
 * Packs a chat message and a set of vehicle values into byte arrays with BinaryWriter and rebuilds
 * them with BinaryReader, so each Deserialize must read the same fields, in the same order and
 * types, that its Serialize wrote. Integers go out as 4-byte little-endian values.
 */
using System.IO;

/// <summary>
/// Chat GPGS class wrapper for messages.
/// </summary>
public class ChatGPGS
{
    public int msg_id { get; set; }    // -1 - custom msg
    public string msg_text { get; set; }



    public byte[] Serialize()
    {
        using (MemoryStream m = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(m))
            {
                writer.Write(msg_id);
                // Written as a length prefix and then UTF-8 bytes, so id 3 with text "hi" gives 4
                // + 1 + 2 = 7 bytes; a null msg_text throws here.
                writer.Write(msg_text);
            }
            // Disposing the writer first flushes everything into m, and ToArray still works on the
            // closed MemoryStream.
            return m.ToArray();
        }
    }

    public static ChatGPGS Deserialize(byte[] data)
    {
        ChatGPGS result = new ChatGPGS();
        using (MemoryStream m = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(m))
            {
                result.msg_id = reader.ReadInt32();
                // Reads the same length prefix; a truncated array throws EndOfStreamException.
                result.msg_text = reader.ReadString();
            }
        }
        return result;
    }
}

/// <summary>
/// Vehicle stats GPGS class wrapper.
/// </summary>
public class VehicleStatsGPGS {
    public int msg_id { get; set; }    // sharing msg_id properly:
                                       // msg_id < 0		- skip
                                       // msg_id == 0		- normal profile handling
                                       // msg_id == 1		- request resources and products

    public int horn { get; set; }
    public int blinkers { get; set; }
    public int headlights { get; set; }
    public int stoplights { get; set; }
    public int rearlights { get; set; }
    public int money {get;set;}

    public byte[] Serialize()
    {
        using (MemoryStream m = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(m))
            {
                // Seven Int32 fields in a fixed order, always 28 bytes.
                writer.Write(msg_id);

                writer.Write(horn);
                writer.Write(blinkers);
                writer.Write(headlights);
                writer.Write(stoplights);
                writer.Write(rearlights);
                writer.Write(money);
            }
            return m.ToArray();
        }
    }

    public static VehicleStatsGPGS Deserialize(byte[] data)
    {
        VehicleStatsGPGS result = new VehicleStatsGPGS();
        using (MemoryStream m = new MemoryStream(data))
        {
            using (BinaryReader reader = new BinaryReader(m))
            {
                // Data shorter than 28 bytes throws EndOfStreamException partway through; extra
                // bytes are ignored.
                result.msg_id = reader.ReadInt32();

                result.horn = reader.ReadInt32();
                result.blinkers = reader.ReadInt32();
                result.headlights = reader.ReadInt32();
                result.stoplights = reader.ReadInt32();
                result.rearlights = reader.ReadInt32();
                result.money = reader.ReadInt32();
            }
        }
        return result;
    }
}
