/*
 * Stand-in for the Android plug-ins (Prime31): Facebook, Play Games services with saved-game
 * snapshots and real-time multiplayer, AdMob banners and Google billing. No service is reached:
 * sign-in is local and granted when asked, scores, achievements and Facebook scores are kept in
 * memory, snapshots are files beside the PlayerPrefs file, a multiplayer message sent goes to an
 * outbox that the host can read and hand back as a message received from a peer it named, and the
 * billing stand-in takes no payment: every purchase answers unpaid. Facebook's answers reach the
 * game on the next frame, as the plug-in's messages do, never inside the call that asked for them.
 * What the services' screens would show or receive (dialogs, achievements, scores) is logged, one
 * line each. Not the plug-ins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum AdMobAndroidAd { phone320x50, tablet300x250, tablet468x60, tablet728x90, smartBanner }
public enum AdMobAdPlacement { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

namespace Prime31
{
	public enum HTTPVerb { GET, POST, PUT, DELETE }
	public enum GPGToastPlacement { Top, Bottom, Center }
	public enum GPGSnapshotConflictPolicy { Manual, LongestPlaytime, LastKnownGood, MostRecentlyModified }

	/// <summary>The player of this machine, as the services know him once signed in.</summary>
	public static class LocalPlayer
	{
		public static string id = "local";
		public static string name = string.IsNullOrEmpty(Environment.UserName) ? "Player" : Environment.UserName;

		internal static void Reset()
		{
			PluginMessages.Reset();
			FacebookManager.Reset();
			GPGManager.Reset();
			GPGMultiplayerManager.Reset();
			GoogleIABManager.purchaseSucceededEvent = null;
			GoogleIABManager.purchaseFailedEvent = null;
			FacebookAndroid.Reset();
			PlayGameServices.Reset();
			GPGMultiplayer.Reset();
			AdMobAndroid.banner_shown = false;
		}
	}

	/// <summary>The plug-in's messages to the game, delivered on the next frame by an object kept
	/// through scene loads.</summary>
	internal class PluginMessages : MonoBehaviour
	{
		static PluginMessages instance;
		static readonly List<Action> queue = new List<Action>();

		internal static void Reset() { queue.Clear(); instance = null; }

		internal static void Post(Action message)
		{
			queue.Add(message);
			if (instance != null) return;
			GameObject g = new GameObject("Prime31Messages");
			DontDestroyOnLoad(g);
			instance = g.AddComponent<PluginMessages>();
		}

		void Update()
		{
			Action[] due = queue.ToArray();
			queue.Clear();
			foreach (Action message in due) message();
		}
	}

	public class FacebookMeResult
	{
		public string id, name, email;
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<string> shareDialogSucceededEvent;
		internal static void Reset() { sessionOpenedEvent = null; shareDialogSucceededEvent = null; }
		internal static void SessionOpened() { PluginMessages.Post(() => sessionOpenedEvent?.Invoke()); }
		internal static void ShareSucceeded(string postId) { PluginMessages.Post(() => shareDialogSucceededEvent?.Invoke(postId)); }
	}

	public static class FacebookAndroid
	{
		static bool session;
		static readonly List<object> permissions = new List<object>();
		public static readonly List<Dictionary<string, object>> shares = new List<Dictionary<string, object>>();
		public static int invites_sent { get; private set; }

		internal static void Reset() { session = false; permissions.Clear(); shares.Clear(); invites_sent = 0; Facebook.scores.Clear(); }

		public static void init(bool printDebugOutput = true) { }
		public static bool isSessionValid() { return session; }
		public static List<object> getSessionPermissions() { return new List<object>(permissions); }
		/// <summary>A plain login grants the account's default read permissions.</summary>
		public static void login() { loginWithReadPermissions(new string[] { "public_profile", "email" }); }
		public static void loginWithReadPermissions(string[] asked) { Grant(asked); }
		public static void loginWithPublishPermissions(string[] asked) { Grant(asked); }

		static void Grant(string[] asked)
		{
			session = true;
			foreach (string p in asked) if (!permissions.Contains(p)) permissions.Add(p);
			FacebookManager.SessionOpened();
		}

		/// <summary>The player shares at once; only a logged-in player can.</summary>
		public static void showFacebookShareDialog(Dictionary<string, object> parameters)
		{
			if (!session) return;
			shares.Add(parameters);
			Debug.Log("Facebook share dialog: " + parameters.GetValueOrDefault("title"));
			FacebookManager.ShareSucceeded("post" + shares.Count);
		}

		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl)
		{
			if (!session) return;
			invites_sent++;
			Debug.Log("Facebook invite dialog: " + appLinkUrl);
			FacebookManager.ShareSucceeded("invite" + invites_sent);
		}
	}

	/// <summary>The graph API over a local store of scores, one per user.</summary>
	public class Facebook
	{
		public static Facebook instance = new Facebook();
		public bool debugRequests;
		internal static readonly Dictionary<string, int> scores = new Dictionary<string, int>();

		public void getMe(Action<string, FacebookMeResult> completion)
		{
			if (!FacebookAndroid.isSessionValid()) completion("not logged in", null);
			else completion(null, new FacebookMeResult { id = LocalPlayer.id, name = LocalPlayer.name, email = LocalPlayer.name + "@localhost" });
		}

		public void graphRequest(string path, Action<string, object> completion) { graphRequest(path, HTTPVerb.GET, null, completion); }
		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completion) { graphRequest(path, verb, null, completion); }

		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completion)
		{
			if (!FacebookAndroid.isSessionValid()) { completion("not logged in", null); return; }
			if (!path.EndsWith("scores")) { completion("unknown path " + path, null); return; }
			bool mine = path.TrimStart('/').StartsWith("me/");
			if (verb == HTTPVerb.POST && mine)
			{
				scores[LocalPlayer.id] = int.Parse(parameters["score"].ToString());
				Debug.Log("Facebook score posted: " + parameters["score"]);
				completion(null, true);
				return;
			}
			ArrayList data = new ArrayList();
			foreach (KeyValuePair<string, int> s in scores.OrderByDescending(s => s.Value))
			{
				if (mine && s.Key != LocalPlayer.id) continue;
				string user_name = s.Key == LocalPlayer.id ? LocalPlayer.name : s.Key;
				data.Add(new Hashtable { { "user", new Hashtable { { "id", s.Key }, { "name", user_name } } }, { "score", (double)s.Value } });
			}
			completion(null, new Hashtable { { "data", data } });
		}
	}

	public class GPGSnapshotMetadata
	{
		public string name, description;
	}

	public class GPGSnapshot
	{
		public GPGSnapshotMetadata metadata;
		public byte[] snapshotData;
	}

	public static class GPGManager
	{
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action<GPGSnapshotMetadata> snapshotListUserSelectedSnapshotEvent;
		internal static void Reset() { loadSnapshotSucceededEvent = null; snapshotListUserSelectedSnapshotEvent = null; }
		internal static void Loaded(GPGSnapshot s) { loadSnapshotSucceededEvent?.Invoke(s); }
		internal static void Selected(GPGSnapshotMetadata m) { snapshotListUserSelectedSnapshotEvent?.Invoke(m); }
	}

	public static class PlayGameServices
	{
		static bool signed_in;
		public static string screen_shown { get; private set; }
		public static readonly List<string> achievements = new List<string>();
		/// <summary>Best score submitted to each leaderboard.</summary>
		public static readonly Dictionary<string, long> leaderboards = new Dictionary<string, long>();
		public static readonly List<string> shares = new List<string>();
		/// <summary>Names in the snapshot list last shown, newest first.</summary>
		public static readonly List<string> snapshot_list = new List<string>();

		internal static void Reset()
		{
			signed_in = false;
			screen_shown = null;
			achievements.Clear();
			leaderboards.Clear();
			shares.Clear();
			snapshot_list.Clear();
		}

		static string SnapshotFolder()
		{
			return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.path)), "snapshots");
		}

		public static bool isSignedIn() { return signed_in; }
		public static void authenticate() { signed_in = true; }
		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }
		public static void showAchievements() { if (signed_in) Show("achievements", string.Join(", ", achievements)); }
		public static void showLeaderboards() { if (signed_in) Show("leaderboards", string.Join(", ", leaderboards.Select(l => l.Key + " " + l.Value))); }
		static void Show(string screen, string content)
		{
			screen_shown = screen;
			Debug.Log("Play Games " + screen + ": " + content);
		}
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			if (achievements.Contains(achievementId)) return;
			achievements.Add(achievementId);
			Debug.Log("Play Games achievement unlocked: " + achievementId);
		}
		public static void submitScore(string leaderboardId, long score, string scoreTag = "")
		{
			if (!signed_in) return;
			leaderboards[leaderboardId] = leaderboards.TryGetValue(leaderboardId, out long best) ? Math.Max(best, score) : score;
			Debug.Log("Play Games score " + score + " submitted to " + leaderboardId);
		}
		public static void showShareDialog(string prefillText, string urlToShare)
		{
			if (!signed_in) return;
			shares.Add(prefillText + " " + urlToShare);
			Debug.Log("Play Games share dialog: " + prefillText + " " + urlToShare);
		}

		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy policy)
		{
			if (!signed_in) return;
			Directory.CreateDirectory(SnapshotFolder());
			File.WriteAllBytes(Path.Combine(SnapshotFolder(), snapshotName), data);
		}

		public static void showSnapshotList(int maxSavedGamesToShow, string title, bool allowAddButton, bool allowDelete)
		{
			snapshot_list.Clear();
			if (!signed_in || !Directory.Exists(SnapshotFolder())) return;
			snapshot_list.AddRange(new DirectoryInfo(SnapshotFolder()).GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).Take(maxSavedGamesToShow).Select(f => f.Name));
			Debug.Log(title + " " + string.Join(", ", snapshot_list.Select((n, i) => i + ": " + n)));
		}

		/// <summary>Host side: the player picks entry index of the list last shown.</summary>
		public static void PickSnapshot(int index)
		{
			GPGManager.Selected(new GPGSnapshotMetadata { name = snapshot_list[index] });
		}

		public static void loadSnapshot(string snapshotName)
		{
			string file = Path.Combine(SnapshotFolder(), snapshotName);
			if (!signed_in || !File.Exists(file)) return;
			GPGManager.Loaded(new GPGSnapshot { metadata = new GPGSnapshotMetadata { name = snapshotName }, snapshotData = File.ReadAllBytes(file) });
		}
	}

	public class GPGMultiplayerParticipant
	{
		public string participantId, displayName;
	}

	public static class GPGMultiplayerManager
	{
		public static event Action<bool> onRoomConnectedEvent;
		public static event Action<string> onP2PConnectedEvent;
		public static event Action<string> onP2PDisconnectedEvent;
		public static event Action<string, byte[]> onRealTimeMessageReceivedEvent;
		internal static void Reset() { onRoomConnectedEvent = null; onP2PConnectedEvent = null; onP2PDisconnectedEvent = null; onRealTimeMessageReceivedEvent = null; }
		internal static void RoomConnected(bool ok) { onRoomConnectedEvent?.Invoke(ok); }
		internal static void PeerConnected(string id) { onP2PConnectedEvent?.Invoke(id); }
		internal static void PeerDisconnected(string id) { onP2PDisconnectedEvent?.Invoke(id); }
		internal static void Received(string id, byte[] data) { onRealTimeMessageReceivedEvent?.Invoke(id, data); }
	}

	public class OutboxMessage
	{
		public string to;
		public bool reliable;
		public byte[] data;
	}

	/// <summary>A room of this player and the peers the host names, in the order they joined;
	/// what is sent waits in the outbox.</summary>
	public static class GPGMultiplayer
	{
		const string self_id = "p_self";
		static readonly List<GPGMultiplayerParticipant> room = new List<GPGMultiplayerParticipant>();
		public static readonly List<OutboxMessage> outbox = new List<OutboxMessage>();
		public static bool in_room { get; private set; }
		static bool invited;

		internal static void Reset() { room.Clear(); outbox.Clear(); in_room = false; invited = false; }

		static void Open(bool by_invitation)
		{
			room.Clear();
			room.Add(new GPGMultiplayerParticipant { participantId = self_id, displayName = LocalPlayer.name });
			in_room = true;
			invited = by_invitation;
		}

		public static void showPlayerSelector(int minPlayers, int maxPlayers, long variant) { if (PlayGameServices.isSignedIn()) Open(true); }
		public static void showInvitationInbox() { if (PlayGameServices.isSignedIn()) Open(true); }
		public static void startQuickMatch(int minAutoMatchPlayers, int maxAutoMatchPlayers, long exclusiveBitmask, int variant) { if (PlayGameServices.isSignedIn()) Open(false); }
		/// <summary>Whether the room was made by an invitation (this player's, or one accepted from
		/// the inbox); a quick match has no inviter.</summary>
		public static bool hasInviter() { return invited; }
		public static void leaveRoom() { room.Clear(); in_room = false; }
		public static string getCurrentPlayerParticipantId() { return self_id; }
		public static List<GPGMultiplayerParticipant> getParticipants(bool includeSelf)
		{
			return room.Where(p => includeSelf || p.participantId != self_id).ToList();
		}

		public static void sendReliableRealtimeMessage(string participantId, byte[] data) { Send(participantId, true, data); }
		public static void sendReliableRealtimeMessageToAll(byte[] data) { Send("all", true, data); }
		public static void sendUnreliableRealtimeMessageToAll(byte[] data) { Send("all", false, data); }

		static void Send(string to, bool reliable, byte[] data)
		{
			if (!in_room) return;
			outbox.Add(new OutboxMessage { to = to, reliable = reliable, data = (byte[])data.Clone() });
			if (outbox.Count > 1000) outbox.RemoveAt(0);
		}

		/// <summary>Host side: a peer joins the room; the room connects with its first peer.</summary>
		public static string AddPeer(string peerName)
		{
			if (!in_room) return null;
			string id = "p_" + peerName;
			room.Add(new GPGMultiplayerParticipant { participantId = id, displayName = peerName });
			GPGMultiplayerManager.PeerConnected(id);
			if (room.Count == 2) GPGMultiplayerManager.RoomConnected(true);
			return id;
		}

		/// <summary>Host side: the peer leaves the room.</summary>
		public static void RemovePeer(string peerName)
		{
			if (room.RemoveAll(p => p.participantId == "p_" + peerName) > 0) GPGMultiplayerManager.PeerDisconnected("p_" + peerName);
		}

		/// <summary>Host side: data arrives from the named peer.</summary>
		public static void Deliver(string peerName, byte[] data)
		{
			GPGMultiplayerManager.Received("p_" + peerName, data);
		}
	}

	public static class AdMobAndroid
	{
		public static bool banner_shown;
		public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement) { banner_shown = true; }
		public static void destroyBanner() { banner_shown = false; }
	}

	public class GooglePurchase
	{
		public string productId;
	}

	/// <summary>Billing results. Only a real store answers a purchase with success; this stand-in
	/// never does.</summary>
	public static class GoogleIABManager
	{
		public static Action<GooglePurchase> purchaseSucceededEvent;
		public static Action<string, int> purchaseFailedEvent;
	}

	public static class GoogleIAB
	{
		public static void init(string publicKey) { }
		/// <summary>The stand-in store takes no payment, so every purchase fails as unpaid.</summary>
		public static void purchaseProduct(string sku)
		{
			GoogleIABManager.purchaseFailedEvent?.Invoke("unpaid: " + sku, 1);
		}
	}
}
