/*
 * Multiplayer lobby of the main menu. When the Play Games room connects it opens the lobby panel
 * and lists the room's players: a MpPlayerStats row each, and a UIPlayer record for each other
 * player on an object kept through the scene load, which Gameplay_GPGS reads in the match.
 * IAmReady tells the room this player is ready (GPGMessage). When every player is ready the host
 * (Level.host 1), or in a room with no inviter (a quick match) the first player in the room's
 * order, sends each other player its spawn point (SpawnPointMessage) and starts the match; a guest
 * starts when its spawn point arrives, and in an invited room marks its sender as the host.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;

public class MainMenu_GPGS : MonoBehaviour
{
	const int msg_ready = 10;
	const int msg_spawnpoint = 11;

	public MainMenu mainMenu;
	public GameObject players_grid;
	public GameObject player_row_prefab;
	/// <summary>This player's index into MapLevel.multiplayer_spawnpoints in the match.</summary>
	public static int spawn_point;

	GameObject players_holder;
	readonly List<string> ready = new List<string>();

	/// <summary>Name of the vehicle a player drives in the mode: in mode 0 the host digs with the
	/// excavator and a guest drives the dumper.</summary>
	public static string GetVehNameByMode(int mode, int isHost)
	{
		switch (mode)
		{
			case 0: return isHost == 1 ? "excavator" : "dumper";
			case 1: return "cathaul";
			case 2: return "logtruck";
			case 3:
			case 4: return "flatbed";
			case 5: return "garbage";
			case 6: return "cement";
			case 7: return "tow";
			default: return "snow";
		}
	}

	void OnEnable()
	{
		GPGMultiplayerManager.onRoomConnectedEvent += onRoomConnectedEvent;
		GPGMultiplayerManager.onP2PConnectedEvent += onPeersChangedEvent;
		GPGMultiplayerManager.onP2PDisconnectedEvent += onPeersChangedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent += onRealTimeMessageReceivedEvent;
	}

	void OnDisable()
	{
		GPGMultiplayerManager.onRoomConnectedEvent -= onRoomConnectedEvent;
		GPGMultiplayerManager.onP2PConnectedEvent -= onPeersChangedEvent;
		GPGMultiplayerManager.onP2PDisconnectedEvent -= onPeersChangedEvent;
		GPGMultiplayerManager.onRealTimeMessageReceivedEvent -= onRealTimeMessageReceivedEvent;
	}

	void onRoomConnectedEvent(bool success)
	{
		if (success)
		{
			mainMenu.SetPanel(12);
			RefreshPlayersList();
		}
	}

	void onPeersChangedEvent(string participantId)
	{
		if (players_holder != null)
		{
			RefreshPlayersList();
		}
	}

	void RefreshPlayersList()
	{
		if (players_holder == null)
		{
			players_holder = new GameObject("mp_players");
			DontDestroyOnLoad(players_holder);
		}
		foreach (Transform row in players_grid.transform)
		{
			DestroyImmediate(row.gameObject);
		}
		foreach (UIPlayer uip in players_holder.GetComponents<UIPlayer>())
		{
			DestroyImmediate(uip);
		}
		string me = GPGMultiplayer.getCurrentPlayerParticipantId();
		foreach (GPGMultiplayerParticipant p in GPGMultiplayer.getParticipants(true))
		{
			MpPlayerStats stats = NGUITools.AddChild(players_grid, player_row_prefab).GetComponent<MpPlayerStats>();
			stats.id = p.participantId;
			stats.username.text = p.displayName;
			stats.money.text = ready.Contains(p.participantId) ? "READY" : "WAITING";
			if (p.participantId != me)
			{
				players_holder.AddComponent<UIPlayer>().Setup(p.participantId, p.displayName, string.Empty, 0);
			}
		}
	}

	public void ClearPlayersList()
	{
		ready.Clear();
		foreach (Transform row in players_grid.transform)
		{
			Destroy(row.gameObject);
		}
		if (players_holder != null)
		{
			Destroy(players_holder);
			players_holder = null;
		}
	}

	public void IAmReady()
	{
		if (players_holder == null)
		{
			return;
		}
		GPGMessage message = new GPGMessage();
		message.msg_id = msg_ready;
		GPGMultiplayer.sendReliableRealtimeMessageToAll(message.Serialize());
		MarkReady(GPGMultiplayer.getCurrentPlayerParticipantId());
	}

	void MarkReady(string participantId)
	{
		if (!ready.Contains(participantId))
		{
			ready.Add(participantId);
		}
		RefreshPlayersList();

		List<GPGMultiplayerParticipant> participants = GPGMultiplayer.getParticipants(true);
		bool sender = Level.host == 1 || (!GPGMultiplayer.hasInviter() && participants[0].participantId == GPGMultiplayer.getCurrentPlayerParticipantId());
		if (!sender || participants.Count < 2)
		{
			return;
		}
		foreach (GPGMultiplayerParticipant p in participants)
		{
			if (!ready.Contains(p.participantId))
			{
				return;
			}
		}
		// Every player is ready: spawn points go out in room order, the host's first.
		int mine = 0;
		for (int i = 0; i < participants.Count; i++)
		{
			if (participants[i].participantId == GPGMultiplayer.getCurrentPlayerParticipantId())
			{
				mine = i;
				continue;
			}
			SpawnPointMessage spawn = new SpawnPointMessage();
			spawn.msg_id = msg_spawnpoint;
			spawn.spawn = i;
			GPGMultiplayer.sendReliableRealtimeMessage(participants[i].participantId, spawn.Serialize());
		}
		StartMatch(mine);
	}

	void onRealTimeMessageReceivedEvent(string senderParticipantId, byte[] bytes)
	{
		if (players_holder == null)
		{
			return;
		}
		if (bytes[0] == msg_ready)
		{
			MarkReady(senderParticipantId);
		}
		else if (bytes[0] == msg_spawnpoint)
		{
			foreach (UIPlayer uip in players_holder.GetComponents<UIPlayer>())
			{
				if (uip.p_id == senderParticipantId && GPGMultiplayer.hasInviter())
				{
					uip.isHost = 1;
				}
			}
			StartMatch(SpawnPointMessage.Deserialize(bytes).spawn);
		}
	}

	void StartMatch(int spawn)
	{
		spawn_point = spawn;
		mainMenu.StartGame();
	}
}
