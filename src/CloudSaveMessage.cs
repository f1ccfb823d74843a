/*
 * Packs progress values into bytes and back; Deserialize must read fields in the exact order
 * Serialize writes them: three 32-bit ints, then one length-prefixed string.
 */
using System.Linq;
using UnityEngine;
using System.IO;

public class CloudSaveMessage{
	public int xp { get; set; }
	public int coins { get; set; }
	public int level { get; set; }
	public string levels_info { get; set; }
	
	// Serializers
	public byte[] Serialize(){
		using(MemoryStream m = new MemoryStream()){
			using (BinaryWriter writer = new BinaryWriter(m)){
				writer.Write(xp);
				writer.Write(coins);
				writer.Write(level);
				// BinaryWriter throws on a null string, so levels_info must be set before
				// serializing.
				writer.Write(levels_info);
			}
			return m.ToArray();
		}
	}
	
	public static CloudSaveMessage Deserialize(byte[] data){
		var result = new CloudSaveMessage();
		using(MemoryStream m = new MemoryStream(data)){
			using(BinaryReader reader = new BinaryReader(m)){
				result.xp = reader.ReadInt32();
				result.coins = reader.ReadInt32();
				result.level = reader.ReadInt32();
				result.levels_info = reader.ReadString();
			}
		}
		
		return result;
	}
}
