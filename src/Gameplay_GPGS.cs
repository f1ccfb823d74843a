/*
 * Runs the in-match side of the real-time session. SetupPlayers spawns one remote vehicle and one
 * floating name label for each UIPlayer entry. LateUpdate then streams the local vehicle's pose,
 * its trailer and the state of the current mode's machine about four times a second. Incoming
 * packets are routed by their first byte to handlers that find the sender's VehicleMultiplayer by
 * participant id and write target values into it. The handler classes below pack each packet with
 * BinaryWriter, so their field order is the wire format both sides must share. SetupPlayers must
 * run before any packet arrives, because every handler walks players.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using Prime31;

public class Gameplay_GPGS : MonoBehaviour 
{
	/// <summary>
	/// Packet type ids, written as the leading Int32 of each packet. BinaryWriter is little-endian,
	/// so for ids under 256 the first byte equals the id, and the receiver checks only bytes[0].
	/// Any new id must stay below 256 and must not reuse one of these.
	/// </summary>
	const int msg_vehicle = 52;
	const int msg_stats = 53;
	const int msg_excavator = 54;
	const int msg_dumper = 55;
	const int msg_addpamant = 56;
	const int msg_cathaul = 57;
	const int msg_logtruck = 58;
	const int msg_flatbed = 59;
	const int msg_trailer = 60;
	const int msg_chat = 100;

	public MainGameplay main_gameplay;
	public GameObject hud_parent;
	public GameObject hud_prefab;

	private float last_time_sent;
	/// <summary>
	/// Remote players, filled by SetupPlayers. A sender is matched to its entry by comparing
	/// participant_id, so the order of the list carries no meaning.
	/// </summary>
	public List<VehicleMultiplayer> players;
	List<UIPlayer> uiplayers;
	bool i_am_ready_sent;
	public Popup popup;
	
	public UITextList textList;
	public UIInput mInput;

	/// <summary>
	/// Expects g to carry one UIPlayer component per participant. For each one it picks a vehicle
	/// prefab from the game mode and the host flag, loads it from Resources under
	/// VehiclesMultiplayer, and records the participant id and name. It then attaches an HUDText
	/// label that follows hud_text_pos.
	/// </summary>
	public void SetupPlayers(GameObject g)
	{
		players = new List<VehicleMultiplayer>();
		uiplayers = new List<UIPlayer>();
		foreach( UIPlayer uip in g.GetComponents<UIPlayer>() )
		{
			uiplayers.Add(uip);
		}
		
		// spawn vehicle and HUD for each player:
		List<GPGMultiplayerParticipant> participants = GPGMultiplayer.getParticipants( false );
		for( int i = 0; i < uiplayers.Count; i++ )
		{
			Debug.Log("Spawning a participant..." + uiplayers[i].val_name);
			uiplayers[i].veh_id = MainMenu_GPGS.GetVehNameByMode(Level.GetGameMode(), uiplayers[i].isHost);
			GameObject other_player = (GameObject)Instantiate(Resources.Load("VehiclesMultiplayer/" + uiplayers[i].veh_id), Vector3.zero, Quaternion.identity);
			players.Add(other_player.GetComponent<VehicleMultiplayer>());
			players[players.Count - 1].participant_id = uiplayers[i].p_id;
			players[players.Count - 1].username = uiplayers[i].val_name;
			
			// The label is parented under hud_parent, and UIFollowTarget keeps it over the
			// vehicle's hud_text_pos anchor as the vehicle moves.
			GameObject hud_go = NGUITools.AddChild(hud_parent, hud_prefab);
	        players[players.Count - 1].hud_text = hud_go.GetComponentInChildren<HUDText>();
			players[players.Count - 1].hud_text.gameObject.AddComponent<UIFollowTarget>().target = players[players.Count - 1].hud_text_pos;
			players[players.Count - 1].hud_text.fontSize = 45;
			players[players.Count - 1].hud_text.Add(uiplayers[i].val_name, Color.white, 86400f);
		}
		
		// All UIPlayer components were read from g, so this destroys g itself once its data has
		// been copied into players.
		Destroy( uiplayers[0].gameObject );
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the pairs balanced, so a disabled or
	/// destroyed component is not called by the static plugin events.
	/// </summary>
	void OnEnable()
	{
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onP2PConnectedEvent += onP2PConnectedEvent;
		GPGMultiplayerManager.onP2PDisconnectedEvent += onP2PDisconnectedEvent;
	}


	void OnDisable()
	{
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
		GPGMultiplayerManager.onP2PConnectedEvent -= onP2PConnectedEvent;
		GPGMultiplayerManager.onP2PDisconnectedEvent -= onP2PDisconnectedEvent;
	}

	/// <summary>
	/// Each block below compares the first byte with one id, and at most one matches. Pose and
	/// machine packets update only the entry whose participant_id equals the sender. Machine
	/// packets are also skipped when that vehicle lacks the matching component.
	/// </summary>
	void onRealTimeMessageReceivedEvent( string senderParticipantId, byte[] bytes )
	{
		if( bytes[0] == msg_vehicle )
		{
			VehicleHandlerGPGS vehicle_msg = VehicleHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId )
				{
					// Sets up interpolation toward the new sample. syncDelay is the time since the
					// previous packet. syncEndPosition is extrapolated from the old syncPosition
					// before that field is overwritten, so these lines must stay ahead of the
					// assignment below. Example: old syncPosition (10,0,0), syncVelocity (4,0,0),
					// and a packet 0.25 s after the last one give an end position of (11,0,0).
					players[i].syncTime = 0f;
					players[i].syncDelay = Time.time - players[i].lastSynchronizationTime;
					players[i].lastSynchronizationTime = Time.time;
					players[i].syncEndPosition = players[i].syncPosition + players[i].syncVelocity * players[i].syncDelay;
					players[i].syncStartPosition = players[i].rigidbody.position;
					
					players[i].syncPosition = new Vector3((float)vehicle_msg.positionX, (float)vehicle_msg.positionY, (float)vehicle_msg.positionZ);
					players[i].syncRotation = Quaternion.Euler( new Vector3((float)vehicle_msg.rotationX, (float)vehicle_msg.rotationY, (float)vehicle_msg.rotationZ) );
					players[i].syncVelocity = new Vector3((float)vehicle_msg.velocityX, (float)vehicle_msg.velocityY, (float)vehicle_msg.velocityZ);
					
					players[i].syncSpeed = vehicle_msg.speed;
				}
			}
		}
		if( bytes[0] == msg_trailer )
		{
			TrailerHandlerGPGS trailer_msg = TrailerHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId )
				{
					// Trailer packets set only the target pose, assuming this remote vehicle has a
					// trailer component.
					players[i].trailer.syncPosition = new Vector3((float)trailer_msg.positionX, (float)trailer_msg.positionY, (float)trailer_msg.positionZ);
					players[i].trailer.syncRotation = Quaternion.Euler( new Vector3((float)trailer_msg.rotationX, (float)trailer_msg.rotationY, (float)trailer_msg.rotationZ) );
				}
			}
		}
		if( bytes[0] == msg_stats )
		{
			VehicleStatsGPGS vehstats_msg = VehicleStatsGPGS.Deserialize(bytes);
			onVehStatsReceived( vehstats_msg, senderParticipantId );
		}
		if( bytes[0] == msg_excavator )
		{
			ExcavatorHandlerGPGS excavator_msg = ExcavatorHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId && players[i].mp_excavator != null )
				{
					players[i].mp_excavator.base_pivot_y = (float)excavator_msg.base_pivot_y;
					players[i].mp_excavator.boom_x = (float)excavator_msg.boom_x;
					players[i].mp_excavator.stick_x = (float)excavator_msg.stick_x;
					players[i].mp_excavator.bucket_x = (float)excavator_msg.bucket_x;
					
					players[i].mp_excavator.sync_particles = excavator_msg.particles;
				}
			}
		}
		if( bytes[0] == msg_dumper )
		{
			DumperHandlerGPGS dumper_msg = DumperHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId && players[i].mp_dumper != null )
				{
					players[i].mp_dumper.dipper_x = (float)dumper_msg.dipper_x;
					players[i].mp_dumper.pamant_y = (float)dumper_msg.pamant_y;
				}
			}
		}
		// The load hand-off ignores the sender and acts on the local player's own dump truck. It
		// comes from AddPamantToClosest on another device.
		if( bytes[0] == msg_addpamant )
		{
			main_gameplay.vehicles[0].dumpertruck.AddPamantMP();
		}
		if( bytes[0] == msg_cathaul )
		{
			CathaulHandlerGPGS cathaul_msg = CathaulHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId && players[i].mp_cathaul != null )
				{
					players[i].mp_cathaul.dipper_x = (float)cathaul_msg.dipper_x;
					
					// The rocks state arrives with every periodic packet, so the activeSelf checks
					// make repeats harmless. Zero despawns the rocks if they are shown, any other
					// value spawns them if they are hidden. The log and flatbed blocks below
					// follow the same rule.
					if( cathaul_msg.rocks == 0 )
					{
						if( players[i].mp_cathaul.rocks_mp.activeSelf )
						{
							players[i].mp_cathaul.DespawnRocks();
						}
					}
					else
					{
						if( !players[i].mp_cathaul.rocks_mp.activeSelf )
						{
							players[i].mp_cathaul.SpawnRocks();
						}
					}
				}
			}		
		}
		if( bytes[0] == msg_logtruck )
		{
			LogTruckHandlerGPGS logtruck_msg = LogTruckHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId && players[i].mp_logtruck != null )
				{
					if( logtruck_msg.logs == 0 )
					{
						if( players[i].mp_logtruck.logs_mp.activeSelf )
						{
							players[i].mp_logtruck.DespawnLogs();
						}
					}
					else
					{
						if( !players[i].mp_logtruck.logs_mp.activeSelf )
						{
							players[i].mp_logtruck.SpawnLogs();						
						}
					}
				}
			}		
		}
		if( bytes[0] == msg_flatbed )
		{
			FlatbedHandlerGPGS flatbed_msg = FlatbedHandlerGPGS.Deserialize(bytes);
			for( int i = 0; i < players.Count; i++ )
			{
				if( players[i].participant_id == senderParticipantId && players[i].mp_flatbed != null )
				{
					if( flatbed_msg.load == 0 )
					{
						if( players[i].mp_flatbed.load_mp.activeSelf )
						{
							players[i].mp_flatbed.DespawnLoad();
						}
					}
					else
					{
						if( !players[i].mp_flatbed.load_mp.activeSelf )
						{
							players[i].mp_flatbed.SpawnLoad();						
						}
					}
				}
			}		
		}
		if( bytes[0] == msg_chat )
		{
			Debug.Log("Received Chat Message");
			ChatGPGS chat_msg = ChatGPGS.Deserialize(bytes);
			onChatReceived( chat_msg, senderParticipantId );
		}
	}	

	void onP2PConnectedEvent( string participantId )
	{
		Debug.Log("onP2PConnectedEvent: " + participantId);	
	}
	
	void onP2PDisconnectedEvent( string participantId )
	{
		Debug.Log("onP2PDisconnectedEvent: " + participantId);
	}

	/// <summary>
	/// Applies one lights and horn packet to the sender's vehicle. The value -50 means leave that
	/// light unchanged. Horn is on only for exactly 1.
	/// </summary>
	void onVehStatsReceived( VehicleStatsGPGS vehstats_msg, string sender_pID )
	{
		for( int i = 0; i < players.Count; i++ )
		{
			if( players[i].participant_id == sender_pID )
			{
				bool horn = false;
				if( vehstats_msg.horn == 1 )
				{
					horn = true;
				}
				players[i].Horn( horn );
				// The -50 check has to come first, because -50 is also below 10 and would
				// otherwise be passed to TurnSignals. Example: 20 turns hazards on, 10 turns them
				// off, 3 goes to TurnSignals, and 15 changes nothing.
				if( vehstats_msg.blinkers != -50 )
				{
					if( vehstats_msg.blinkers < 10 )
					{
						players[i].TurnSignals( vehstats_msg.blinkers );
					}
					else if( vehstats_msg.blinkers == 10 )
					{
						players[i].Hazards( false );
					}
					else if( vehstats_msg.blinkers == 20 )
					{
						players[i].Hazards( true );
					}
				}
				if( vehstats_msg.headlights != -50 )
				{
					players[i].Headlights( vehstats_msg.headlights );
				}
				if( vehstats_msg.stoplights != -50 )
				{
					players[i].StopLights( vehstats_msg.stoplights );
				}
				if( vehstats_msg.rearlights != -50 )
				{				
					players[i].RearLights( vehstats_msg.rearlights );
				}
			}
		}
	}
	
	/// <summary>
	/// The sender's name stays empty when no entry matches, so the line is still shown with a
	/// leading colon. If several entries match, the last one wins. Empty texts are dropped.
	/// </summary>
	void onChatReceived( ChatGPGS chat_msg, string sender_pID )
	{
		if( textList != null )
		{
			Debug.Log("Chat Message is: " + chat_msg.msg_text);
			if( !String.IsNullOrEmpty(chat_msg.msg_text) )
			{
				string sender_name = string.Empty;
				for( int i = 0; i < players.Count; i++ )
				{
					if( players[i].participant_id == sender_pID )
					{
						sender_name = players[i].username;
					}
				}
				textList.Add("" + sender_name + ": " + chat_msg.msg_text);
			}
		}
	}


	/// <summary>
	/// Only in a multiplayer match once main_gameplay.go is set. The 0.25 s throttle gives about
	/// four pose packets a second over the unreliable channel, where a lost packet is simply
	/// replaced by the next one.
	/// </summary>
	void LateUpdate()
	{
		if( Level.multiplayer == 1 && main_gameplay.go )
		{
			if( ( Time.time - last_time_sent ) > 0.25f )
			{
				if( main_gameplay.vehicles[0] != null )
				{
					VehicleHandlerGPGS vehicle_msg = new VehicleHandlerGPGS();
					
					vehicle_msg.msg_id = msg_vehicle;
					vehicle_msg.positionX = main_gameplay.vehicles[0].rigidbody.position.x;
					vehicle_msg.positionY = main_gameplay.vehicles[0].rigidbody.position.y;
					vehicle_msg.positionZ = main_gameplay.vehicles[0].rigidbody.position.z;
					vehicle_msg.rotationX = main_gameplay.vehicles[0].transform.eulerAngles.x;
					vehicle_msg.rotationY = main_gameplay.vehicles[0].transform.eulerAngles.y;
					vehicle_msg.rotationZ = main_gameplay.vehicles[0].transform.eulerAngles.z;
					vehicle_msg.velocityX = main_gameplay.vehicles[0].rigidbody.velocity.x;
					vehicle_msg.velocityY = main_gameplay.vehicles[0].rigidbody.velocity.y;
					vehicle_msg.velocityZ = main_gameplay.vehicles[0].rigidbody.velocity.z;
					// Speed is sent as whole km/h, truncated toward zero, so 37.9 becomes 37.
					vehicle_msg.speed = (int)main_gameplay.vehicles[0].vehicleController.vehicleSpeed_Km;
					
					byte[] msg_ = vehicle_msg.Serialize();
					GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_);
					
					// trailer sync
					if( main_gameplay.vehicles[0].trailer != null )
					{
						TrailerHandlerGPGS trailer_msg = new TrailerHandlerGPGS();
						
						trailer_msg.msg_id = msg_trailer;
						trailer_msg.positionX = main_gameplay.vehicles[0].trailer.transform.position.x;
						trailer_msg.positionY = main_gameplay.vehicles[0].trailer.transform.position.y;
						trailer_msg.positionZ = main_gameplay.vehicles[0].trailer.transform.position.z;
						trailer_msg.rotationX = main_gameplay.vehicles[0].trailer.transform.eulerAngles.x;
						trailer_msg.rotationY = main_gameplay.vehicles[0].trailer.transform.eulerAngles.y;
						trailer_msg.rotationZ = main_gameplay.vehicles[0].trailer.transform.eulerAngles.z;
						trailer_msg.speed = (int)main_gameplay.vehicles[0].vehicleController.vehicleSpeed_Km;
						
						byte[] msg_tr = trailer_msg.Serialize();
						GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_tr);
					}
			
					// Excavator extra sync
					if( Level.GetGameMode() == 0 )
					{
						if( Level.host == 1 )
						{
							ExcavatorHandlerGPGS excavator_msg = new ExcavatorHandlerGPGS();
							
							excavator_msg.msg_id = msg_excavator;
							// Local Euler angles are in degrees, in the range 0 to 360, and are
							// sent as doubles. The receiver writes them back as floats.
							excavator_msg.base_pivot_y = main_gameplay.vehicles[0].excavator.base_pivot.localEulerAngles.y;
							excavator_msg.boom_x = main_gameplay.vehicles[0].excavator.boom.localEulerAngles.x;
							excavator_msg.stick_x = main_gameplay.vehicles[0].excavator.stick.localEulerAngles.x;
							excavator_msg.bucket_x = main_gameplay.vehicles[0].excavator.bucket.localEulerAngles.x;
							excavator_msg.particles = main_gameplay.vehicles[0].excavator.particles_state;
							
							byte[] msg_ex = excavator_msg.Serialize();
							GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_ex);
						}
						else
						{
							DumperHandlerGPGS dumper_msg = new DumperHandlerGPGS();
							
							dumper_msg.msg_id = msg_dumper;
							dumper_msg.dipper_x = main_gameplay.vehicles[0].dumpertruck.dipper.localEulerAngles.x;
							dumper_msg.pamant_y = main_gameplay.vehicles[0].dumpertruck.pamant.localPosition.y;
							
							byte[] msg_dp = dumper_msg.Serialize();
							GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_dp);
						}
					}
					else if( Level.GetGameMode() == 1 )
					{
						CathaulHandlerGPGS cathaul_msg = new CathaulHandlerGPGS();
						
						cathaul_msg.msg_id = msg_cathaul;
						cathaul_msg.dipper_x = main_gameplay.vehicles[0].cathaul.dipper.localEulerAngles.x;
						cathaul_msg.rocks = main_gameplay.vehicles[0].cathaul.rocks_state;
						
						byte[] msg_ch = cathaul_msg.Serialize();
						GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_ch);
					}
					else if( Level.GetGameMode() == 2 )
					{
						LogTruckHandlerGPGS logtruck_msg = new LogTruckHandlerGPGS();
						
						logtruck_msg.msg_id = msg_logtruck;
						logtruck_msg.logs = main_gameplay.vehicles[0].logtruck.logs_state;
						
						byte[] msg_lt = logtruck_msg.Serialize();
						GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_lt);
					}
					else if( Level.GetGameMode() == 3 || Level.GetGameMode() == 4 )
					{
						FlatbedHandlerGPGS flatbed_msg = new FlatbedHandlerGPGS();
						
						flatbed_msg.msg_id = msg_flatbed;
						flatbed_msg.load = main_gameplay.vehicles[0].flatbed_trailer.load_state;
						
						byte[] msg_fb = flatbed_msg.Serialize();
						GPGMultiplayer.sendUnreliableRealtimeMessageToAll(msg_fb);
					}
				}
				
				// The timestamp advances even when vehicles[0] is null, so a missing vehicle is
				// not re-checked every frame.
				last_time_sent = Time.time;
			}
		}
	}

	/// <summary>
	/// Sent through the reliable call, unlike the periodic pose stream, so one lights or horn
	/// change is not lost. Pass -50 for any light that should stay unchanged on the receiver. money
	/// is always written as 0.
	/// </summary>
	public void SendVehicleStats( int m_horn, int m_blinkers, int m_headlights, int m_stoplights, int m_rearlights )
	{
		VehicleStatsGPGS vehstats_msg = new VehicleStatsGPGS();
		vehstats_msg.msg_id = msg_stats;
		vehstats_msg.horn = m_horn;
		vehstats_msg.blinkers = m_blinkers;
		vehstats_msg.headlights = m_headlights;
		vehstats_msg.stoplights = m_stoplights;
		vehstats_msg.rearlights = m_rearlights;
		vehstats_msg.money = 0;
		
		byte[] msg_st = vehstats_msg.Serialize();
		GPGMultiplayer.sendReliableRealtimeMessageToAll(msg_st);
	}

	/// <summary>
	/// StripSymbols removes NGUI markup from the input before it is echoed locally as "ME:" and
	/// broadcast. The field is then cleared and deselected, so the next message starts empty.
	/// </summary>
	public void SendChatMsg()
	{
		if( textList != null )
		{
			string text_copy = NGUIText.StripSymbols(mInput.value);
			if (!String.IsNullOrEmpty(text_copy))
			{
				textList.Add("ME: " + text_copy);
				mInput.value = string.Empty;
				mInput.isSelected = false;
				
				ChatGPGS chat_msg = new ChatGPGS();
				chat_msg.msg_id = msg_chat;
				chat_msg.msg_text = text_copy;
				
				byte[] msg_chat_bytes = chat_msg.Serialize();
				GPGMultiplayer.sendReliableRealtimeMessageToAll(msg_chat_bytes);
			}
		}
	}

	/// <summary>
	/// Finds the remote vehicle nearest to pos and sends the load hand-off only to that
	/// participant. minDist starts at 10000, so if every player is at least that far away, minindex
	/// stays 0 and the first player is chosen. Example: distances 30 and 12 select index 1.
	/// </summary>
	public void AddPamantToClosest( Vector3 pos )
	{
		float minDist = 10000f;
		int minindex = 0;

		for( int i = 0; i < players.Count; i++ )
		{
			if( Vector3.Distance(pos, players[i].transform.position) < minDist )
			{
				minindex = i;
				minDist = Vector3.Distance(pos, players[i].transform.position);
			}
		}

		AddPamantGPGS add_msg = new AddPamantGPGS();
		add_msg.msg_id = msg_addpamant;
		
		byte[] msg_add = add_msg.Serialize();
		GPGMultiplayer.sendReliableRealtimeMessage(players[minindex].participant_id, msg_add);
	}
	
	/// <summary>
	/// Returns true if any entry in players already has participant id s.
	/// </summary>
	bool AlreadyAdded( string s )
	{
		bool added = false;
		for( int i = 0; i < players.Count; i++ )
		{
			if( players[i].participant_id == s )
			{
				added = true;
			}
		}
		
		return added;
	}

}

/// <summary>
/// Flatbed load packet, 8 bytes: Int32 id, then Int32 load. Deserialize must read the fields in the
/// same order Serialize writes them.
/// </summary>
public class FlatbedHandlerGPGS
{
	public int msg_id { get; set; }
	public int load { get; set; }

	public byte[] Serialize()
	{
		byte[] data;
		// Disposing the writer flushes it into ms, and MemoryStream.ToArray still works after the
		// stream is closed, so reading the array after the inner using is valid.
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				bw.Write(msg_id);
				
				bw.Write(load);
			}
			data = ms.ToArray ();
		}
		return data;
	}
	
	/// <summary>
	/// Reads in write order. A shorter array makes BinaryReader throw EndOfStreamException.
	/// </summary>
	public static FlatbedHandlerGPGS Deserialize( byte[] data )
	{
		FlatbedHandlerGPGS v = new FlatbedHandlerGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				v.msg_id = sr.ReadInt32();
				
				v.load = sr.ReadInt32();
			}
		}
		
		return v;
	}
}
/// <summary>
/// Log truck packet, 8 bytes: Int32 id, then Int32 logs, where 0 means no logs are loaded.
/// </summary>
public class LogTruckHandlerGPGS
{
	public int msg_id { get; set; }
	public int logs { get; set; }

	public byte[] Serialize()
	{
		byte[] data;
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				bw.Write(msg_id);
				
				bw.Write(logs);
			}
			data = ms.ToArray ();
		}
		return data;
	}
	
	public static LogTruckHandlerGPGS Deserialize( byte[] data )
	{
		LogTruckHandlerGPGS v = new LogTruckHandlerGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				v.msg_id = sr.ReadInt32();
				
				v.logs = sr.ReadInt32();
			}
		}
		
		return v;
	}
}

/// <summary>
/// Cat haul packet, 16 bytes: Int32 id, double dipper angle, Int32 rocks state.
/// </summary>
public class CathaulHandlerGPGS
{
	public int msg_id { get; set ;}
	public double dipper_x { get; set; }
	public int rocks { get; set; }

	public byte[] Serialize()
	{
		byte[] data;
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				bw.Write(msg_id);
				
				bw.Write(dipper_x);
				bw.Write(rocks);
			}
			data = ms.ToArray ();
		}
		return data;
	}
	
	public static CathaulHandlerGPGS Deserialize( byte[] data )
	{
		CathaulHandlerGPGS v = new CathaulHandlerGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				v.msg_id = sr.ReadInt32();
				
				v.dipper_x = sr.ReadDouble();
				v.rocks = sr.ReadInt32();
			}
		}
		
		return v;
	}
}

/// <summary>
/// Load hand-off packet holding only the Int32 id, 4 bytes. Its arrival alone is the signal.
/// </summary>
public class AddPamantGPGS
{
	public int msg_id { get; set; }
	
	public byte[] Serialize()
	{
		byte[] data;
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				bw.Write(msg_id);
			}
			data = ms.ToArray ();
		}
		return data;
	}
	
	public static AddPamantGPGS Deserialize( byte[] data )
	{
		AddPamantGPGS v = new AddPamantGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				v.msg_id = sr.ReadInt32();
			}
		}
		
		return v;
	}
}

/// <summary>
/// Dumper packet, 20 bytes: Int32 id, double dipper angle, double pamant_y local height.
/// </summary>
public class DumperHandlerGPGS
{
	public int msg_id { get; set ;}
	public double dipper_x { get; set; }
	public double pamant_y { get; set; }

	public byte[] Serialize()
	{
		byte[] data;
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				bw.Write(msg_id);
				
				bw.Write(dipper_x);
				bw.Write(pamant_y);
			}
			data = ms.ToArray ();
		}
		return data;
	}
	
	public static DumperHandlerGPGS Deserialize( byte[] data )
	{
		DumperHandlerGPGS v = new DumperHandlerGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				v.msg_id = sr.ReadInt32();
				
				v.dipper_x = sr.ReadDouble();
				v.pamant_y = sr.ReadDouble();
			}
		}
		
		return v;
	}
}

/// <summary>
/// Excavator packet, 40 bytes: Int32 id, four doubles for the base, boom, stick and bucket angles,
/// then an Int32 particle state.
/// </summary>
public class ExcavatorHandlerGPGS
{
	public int msg_id { get; set ;}
	public double base_pivot_y { get; set; }
	public double boom_x { get; set; }
	public double stick_x { get; set; }
	public double bucket_x { get; set; }
	public int particles { get; set; }

	public byte[] Serialize()
	{
		byte[] data;
		using (MemoryStream ms = new MemoryStream ()) 
		{
			using(BinaryWriter bw = new BinaryWriter (ms))
			{
				bw.Write(msg_id);
				
				bw.Write(base_pivot_y);
				
				bw.Write(boom_x);
				
				bw.Write(stick_x);
				
				bw.Write(bucket_x);
				
				bw.Write(particles);
			}
			data = ms.ToArray ();
		}
		return data;
	}
	
	/// <summary>
	/// The read order must mirror Serialize exactly. Swapping two doubles would still parse without
	/// error but would move the wrong joint.
	/// </summary>
	public static ExcavatorHandlerGPGS Deserialize( byte[] data )
	{
		ExcavatorHandlerGPGS v = new ExcavatorHandlerGPGS ();
		
		using (MemoryStream ms = new MemoryStream (data)) 
		{
			using (BinaryReader sr = new BinaryReader (ms)) 
			{
				v.msg_id = sr.ReadInt32();
				
				v.base_pivot_y = sr.ReadDouble();
				
				v.boom_x = sr.ReadDouble();
				
				v.stick_x = sr.ReadDouble();
				
				v.bucket_x = sr.ReadDouble();
				
				v.particles = sr.ReadInt32();
			}
		}
		
		return v;
	}
}
