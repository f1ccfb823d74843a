/*
 * Writes msg_id and then spawn as two little-endian Int32s, 8 bytes in all, and reads them back in
 * that order.
 */
using System.IO;

public class SpawnPointMessage
{
	public SpawnPointMessage ()
	{
	}

	public	int		msg_id	{ get; set; }
	public	int		spawn { get; set; }

	public byte[] Serialize ()
	{
		using (MemoryStream m = new MemoryStream()) {
			using (BinaryWriter writer = new BinaryWriter(m)) {
				writer.Write(msg_id);
				writer.Write(spawn);
			}
			// ToArray still works after the writer has closed m.
			return m.ToArray();
		}
	}

	/// <summary>
	/// Data shorter than 8 bytes makes ReadInt32 throw EndOfStreamException; extra bytes are
	/// ignored.
	/// </summary>
	public static SpawnPointMessage Deserialize(byte[] data)
	{
		SpawnPointMessage spawn_point_message = new SpawnPointMessage();
		using (MemoryStream m = new MemoryStream(data)) {
			using (BinaryReader reader = new BinaryReader(m)) {
				spawn_point_message.msg_id = reader.ReadInt32();
				spawn_point_message.spawn = reader.ReadInt32();
			}
		}
		return spawn_point_message;
	}
}
