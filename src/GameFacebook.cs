/*
 * Posts the player's best score to the social network's graph API and loads both the player's own
 * score and the app's score list, with names and profile pictures. A post passes session and
 * permission checks first. When the permission check fails, the score and a pending action are
 * stored so OnNextAction can replay SaveScore later. GetMyScore fills bestScore and currentId,
 * which the leaderboard callback uses to mark the player's own row, so it must complete before
 * GetLeaderBoard. The leaderboard fills three parallel lists by index, and coroutines later drop
 * each avatar into its slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class GameFacebook : MonoBehaviour {
	
	public static GameFacebook instance;

	private const string FB_APP_ID = "[fb_id]";
	public const string ICON_URL = "http://www.gamesite.example/fbicon.png";
	
	private const string NEXT_ACTION_NONE = "NextActionNone";
	private const string NEXT_ACTION_POST_SCORE = "NextActionPostScore";
	private const string NEXT_ACTION_POST_TO_WALL = "NextActionPostToWall";
	private const string NEXT_ACTION_POST_REQUEST_PERMISSION	= "NextActionRequestPermission";
	/// <summary>
	/// Pending step, read and then reset by OnNextAction.
	/// </summary>
	private string nextAction = NEXT_ACTION_NONE;
	
	public List<Texture2D> userListAvatars;
	public List<string> userListNames;
	public List<double> userListScores;
	
	/// <summary>
	/// Starting at -1 lets a first score of 0 pass the score &gt; bestScore check and be posted.
	/// </summary>
	private int _bestScore = -1; 
	public int bestScore { get { return _bestScore; } }
	
	private string _currentId;
	public string currentId { get { return _currentId;} }

	private int tempScore;
	private bool permissionIsValid;
	/// <summary>
	/// Cached permission list: once it is set, CheckPermissions reads it instead of the session's
	/// list until RequestPermissions clears it.
	/// </summary>
	private List<object> currentPermissions;
	private int leaderboardTotal, leaderboardCount;
	
	
	void OnEnable() {
		// A session opened after a login or permission request replays the pending step.
		FacebookManager.sessionOpenedEvent += OnNextAction;
	}

	void OnDisable() {
		FacebookManager.sessionOpenedEvent -= OnNextAction;
	}

	/// <summary>
	/// Replays SaveScore with the stored tempScore when a score post is pending. The step is reset
	/// before the replay, so a replay that still lacks permissions can set it again.
	/// </summary>
	private void OnNextAction() {
		string action = nextAction;
		nextAction = NEXT_ACTION_NONE;
		if(action == NEXT_ACTION_POST_SCORE)
		{
			SaveScore(tempScore);
		}
		else if(action == NEXT_ACTION_POST_REQUEST_PERMISSION)
		{
		}
	}

	public bool CheckPermissions(bool requestIfNeeded = true) {
		if(!FacebookAndroid.isSessionValid())
		{
			return false;
		}
		
		bool permissionStatus = false;
		int permissionCount = 0;
		bool login = false;
		
		List<object> permissions = FacebookAndroid.getSessionPermissions();
		if(currentPermissions != null)
		{
			permissions = currentPermissions;
		}
		
		if(permissions != null && permissions.Count > 0)
		{
			currentPermissions = new List<object>(permissions);

			// Session permissions ["email", "publish_actions"] count 2 and pass, while
			// "publish_actions" alone counts 1, so a request is started when requestIfNeeded is
			// true.
			foreach(string permission in permissions)
			{
				if (permission == "email" || permission == "publish_actions")
				{
					permissionCount++;
				}
			}
		}
		
		if(permissionCount >= 2)
		{
			permissionStatus = true;
		}
		
		if(requestIfNeeded && !permissionStatus)
		{
			RequestPermissions();
		}
		
		permissionIsValid = permissionStatus;
		return permissionStatus;
	}
	
	
	public void RequestPermissions()
	{
		// Setting currentPermissions to null cause we want to get the latest permissions from
		// Facebook and not use the one's we already have.
		currentPermissions = null;
		
		string[] permissions = new string[]{"publish_actions"};
		FacebookAndroid.loginWithPublishPermissions(permissions);
	}
	
	
	public void SaveScore(int score)
	{
		// First, check if the session is valid. If not, start the login procedure
		bool status = FacebookAndroid.isSessionValid();
		if(!status)
		{
			tempScore = score;
			nextAction = NEXT_ACTION_POST_SCORE;
			FacebookAndroid.login();
			return;
		}
		
		// SECOND STEP: Checking for permissions
		status = CheckPermissions(); // This will also call for permissions request if needed
		if(!status)
		{
			// The score is kept so OnNextAction can post it once permissions are granted.
			tempScore = score;
			nextAction = NEXT_ACTION_POST_SCORE;
			return;
		}
		
		// Save the score only if the status is higher than the previous high score
		// this is standard practice cause posting scores to Facebook that are lower than your previous
		// score will reset them to that lower score and overwrite it even if you are 
		// playing that game in some other game instance
		if(score > bestScore)
		{
			tempScore = score;
		}
		else
		{
			return; // If the score is not greater than the highscore then just return, nothing left to do
		}
		
		string graphPath = "me/scores";
		
		// The score is sent as a string under the "score" key; bestScore rises once the post has
		// succeeded.
		Dictionary<string, object> data = new Dictionary<string, object>()
		{
			{"score", score.ToString()},
		};
		
		Facebook.instance.graphRequest(graphPath, HTTPVerb.POST, data, OnPostGraphComplete);
	}

	private void OnPostGraphComplete(string error, object result) {
		if(error == null && tempScore > bestScore)
		{
			_bestScore = tempScore;
		}
	}

	/// GET MY INFO
	public void GetMyScore()
	{
		// NEXT STEP: Begin the GET graph request with proper access and required fields set
		string graphPath = "me/scores";
		Facebook.instance.graphRequest(graphPath, HTTPVerb.GET, OnGetScoreComplete);
	}
	
	
	private void OnGetScoreComplete(string error, object result)
	{
		Debug.Log("Facebook >> OnGetScoreComplete >> result: " + result);
		
		Hashtable responseHash = result as Hashtable;
		// An empty or non-table response leaves bestScore and currentId unchanged.
		ArrayList array = responseHash != null ? responseHash["data"] as ArrayList : null;
		if(array == null || array.Count == 0)
		{
			return;
		}
		
		// SUPPOSED TO BE 1 SCORE CONTAINER ONLY
		Hashtable firstElementHash = array[0] as Hashtable;
		Hashtable userHash = firstElementHash["user"] as Hashtable;
		double score = (double)firstElementHash["score"];
		
		
		string id = userHash["id"] as string; // Current user ID is extracted here
		string name = userHash["name"] as string;
		// Only the first word is kept, so "First Last" becomes "First".
		name = name.Split(' ')[0]; // Until we get clearance to use Full name this is just to extract first name
		
		// bestScore only rises here, so a lower stored score never lowers the local best.
		if(score > bestScore)
		{
			_bestScore = (int)score;
		}
		// OnLeaderboardComplete compares each row against currentId to decide where to add "
		// (me)".
		_currentId = id;
		
		Debug.Log("Best Score is: "+bestScore + " , currentId: "+id);

	}

	public void GetLeaderBoard()
	{
		string graphPath = "/[fb_id]/scores";
		Facebook.instance.graphRequest(graphPath, OnLeaderboardComplete);
	}
	
	
	private void OnLeaderboardComplete(string error, object result)
	{
		Hashtable responseHash = result as Hashtable;
		// A failed request or a reply with no table leaves the lists as they are.
		ArrayList array = responseHash != null ? responseHash["data"] as ArrayList : null;
		if(array == null)
		{
			return;
		}
		
		// Each call replaces all three lists, so entries at the same index describe the same
		// player.
		userListAvatars = new List<Texture2D>();
		userListNames = new List<string>();
		userListScores = new List<double>();
		
		// leaderboardTotal and leaderboardCount together track how many avatar downloads have
		// finished.
		leaderboardTotal = array.Count;
		leaderboardCount = 0;
		
		for(int i=0;i<array.Count;i++)
		{
			Hashtable variableHash = array[i] as Hashtable;
			
			Hashtable userHash = variableHash["user"] as Hashtable;
			double score = (double)variableHash["score"];
			
			string id = userHash["id"] as string;
			string name = userHash["name"] as string;
			name = name.Split(' ')[0];
			
			if(currentId == id)
			{
				name += " (me)";
			}
			
			string url = "http://graph.facebook.com/"+id+"/picture";
			
			userListNames.Add(name);
			userListScores.Add(score);
			// At this point avatars will all be null
			userListAvatars.Add(null);
			
			// We ask the coroutine to load the avatar while we continue updating our lists.
			// This is just an aysnchronous method, which allows our functions to come back while Loading Avatar
			// So our UI and other updates can continue. The number of avatars will eventually be loaded.
			StartCoroutine ( LoadAvatar(i, url) );
		}
	}


	/// <summary>
	/// Downloads one avatar and stores it at the index its row was given, so rows stay aligned in
	/// whatever order the downloads finish.
	/// </summary>
	private IEnumerator LoadAvatar(int userCount, string url)
	{
		// Start a download of the given URL
		WWW www = new WWW (url);
		
		// Wait for download to complete and exit from function or time-out
		yield return www;
		float elapsedTime = 0.0f;
		// Waits at most about 4 seconds of frame time, then stores whatever texture the request
		// holds.
		while (!www.isDone)
		{
			elapsedTime += Time.deltaTime;
			
			if (elapsedTime >= 4f) {
				break;
			}
			yield return null;
		}
		// assign texture
		userListAvatars[userCount] = www.texture;
		// Counts this download toward leaderboardTotal, whatever its outcome.
		if( ++leaderboardCount >= leaderboardTotal )
		{
		}
	}

}
