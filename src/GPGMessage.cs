/*
 * Turns msg_id into four bytes and back as one 32-bit integer.
 */
using System.Linq;
using UnityEngine;
using System.IO;

public class GPGMessage{
	public int msg_id;
	
	// Serializers
	public byte[] Serialize(){
		using(MemoryStream m = new MemoryStream()){
			using (BinaryWriter writer = new BinaryWriter(m)){
				writer.Write(msg_id);
			}
			// The bytes are taken after the writer is disposed, so every write has been flushed
			// into the stream.
			return m.ToArray();
		}
	}
	
	public static InitMessage Deserialize(byte[] data){
		var result = new InitMessage();
		using(MemoryStream m = new MemoryStream(data)){
			using(BinaryReader reader = new BinaryReader(m)){
				result.msg_id = reader.ReadInt32();
			}
		}
		
		return result;
	}
}
