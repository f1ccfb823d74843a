/*
 * Turns a vehicle pose and velocity into a byte packet and back: Serialize writes the fields
 * through a BinaryWriter into a MemoryStream, and Deserialize reads them back in the same order,
 * so any field added or moved must change in both.
 */
using System.IO;

/// <summary>
/// Vehicle pose packet, 80 bytes: Int32 id, three doubles of position, three of Euler rotation,
/// three of velocity, then Int32 speed in whole km/h.
/// </summary>
public class VehicleHandlerGPGS
{
	public int msg_id { get; set; }
	public double positionX { get; set; }
	public double positionY { get; set; }
	public double positionZ { get; set; }
	public double rotationX { get; set; }
	public double rotationY { get; set; }
	public double rotationZ { get; set; }
	public double velocityX { get; set; }
	public double velocityY { get; set; }
	public double velocityZ { get; set; }
	public int speed { get; set; }

	public byte[] Serialize()
	{
		byte[] data;
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				// BinaryWriter writes little-endian, so an id below 256 sits alone in byte 0,
				// where a receiver can test it before deserializing.
				bw.Write(msg_id);
				
				bw.Write(positionX);
				bw.Write(positionY);
				bw.Write(positionZ);
				
				bw.Write(rotationX);
				bw.Write(rotationY);
				bw.Write(rotationZ);
				
				bw.Write(velocityX);
				bw.Write(velocityY);
				bw.Write(velocityZ);
				
				bw.Write(speed);
			}
			// Taken once the writer is disposed, so all its bytes are flushed; ToArray still works
			// on the closed stream.
			data = ms.ToArray ();
		}
		return data;
	}
	
	public static VehicleHandlerGPGS Deserialize( byte[] data )
	{
		VehicleHandlerGPGS v = new VehicleHandlerGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				// Data shorter than 80 bytes throws EndOfStreamException; any bytes after the 80th
				// are ignored.
				v.msg_id = sr.ReadInt32();
				
				v.positionX = sr.ReadDouble();
				v.positionY = sr.ReadDouble();
				v.positionZ = sr.ReadDouble();
				
				v.rotationX = sr.ReadDouble();
				v.rotationY = sr.ReadDouble();
				v.rotationZ = sr.ReadDouble();
				
				v.velocityX = sr.ReadDouble();
				v.velocityY = sr.ReadDouble();
				v.velocityZ = sr.ReadDouble();
				
				v.speed = sr.ReadInt32();
			}
		}
		
		return v;
	}
}
