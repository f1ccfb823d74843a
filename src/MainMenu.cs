/*
 * Runs the main menu scene: Awake fills the coin, XP and progress labels from Level, opens the
 * first level of each mode and starts the fade-in, and Start brings up Facebook, ads and a delayed
 * Play Games sign-in. Panels change only through SetPanel, which stores the panel number and hides
 * every other active panel; Back and Escape map each panel to its parent. Facebook and Play Games
 * callbacks, subscribed while enabled, fill the profile, grant invite coins and restore cloud
 * saves, after which RefreshLevels and RefreshCoins redraw tiles and gift buttons. Leaving for
 * gameplay fades picture and sound, then loads the gameplay scene.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

	/// <summary>
	/// Holds the panel numbers that SetPanel takes; currentPanel drives both Back and the Escape
	/// handler.
	/// </summary>
	private int currentPanel,lastPanel;
	public CustomPanel Panel_Main,Panel_About,Panel_Settings,Panel_Mode,Panel_Level, Panel_FreeRide,Panel_Rate,Panel_Multiplayer, Panel_Stats, Panel_GetMoney,Panel_Multiplayer_Lobby,Panel_Invite_Friend,Panel_BeforeQuit, Panel_GiftBox, Panel_Cloud;
	public Options options;
	public ModeChooser modechooser;
	public GameObject btn_startgame,container_notenough_coins;
	public UILabel val_selected_level;
	public MainMenu_GPGS multiplayer_gpgs;
	public static bool controller_connected = false;
	public UITexture background_texture;
	public UILabel unlock_level_needed;
	public GameObject Gamepad_Connected;
	/// <summary>
	/// Together with login_gpg, this delays Play Games sign-in: Start stamps the time, and Update
	/// tries once three seconds later.
	/// </summary>
	private float last_update_logingpg;
	private bool login_gpg = false;

	public GameObject dust_particles_ui;
	public GameObject btn_giftbox;
	public Animation anim_giftbox;
	private float last_update_giftbox;
	public GameObject gift_like, gift_subscribe, gift_followgoogle, gift_instagram, gift_rewarded;

	public UISprite transition;
	public TweenAlpha transition_tween;
	private bool fade_to_transparent = false;
	private bool fade_to_black = false;
	/// <summary>
	/// Tracks a double press of Escape on the main panel: clicked_once marks the first press and
	/// last_update holds its time.
	/// </summary>
	private bool clicked_once = false;
	private float last_update;


	public Hanging hanging;
	public GameObject[] modes;
	public LevelButton[] mode0_level_buttons, mode1_level_buttons, mode2_level_buttons, mode3_level_buttons, mode4_level_buttons, mode5_level_buttons, mode6_level_buttons,mode7_level_buttons, mode8_level_buttons;

	public UILabel val_xp, val_coins, progress_curr_level, progress_minsplayed, progress_distance;
	public UIProgressBar progress_slider;
	public UILabel price_coins0, price_coins1, price_coins2, price_coins3, price_coins4, price_ads; // store
	public string price_hypercar;

	public UITexture profile_pic;
	public UILabel first_name,last_name;
	public GameObject btn_loginfb, fb_container;
	public static bool invite_pressed = false;

	public Color selected_color;

	public InAppWrapper in_app_wrapper;
	public AchievementsWrapper ach_wrapper;
	public GameFacebook game_facebook;

	void Awake(){
		Application.targetFrameRate = 60;
		// GetFirstTime is 0 only until SetFirstTimeThings has run once, so the defaults are
		// written on the first launch alone.
		if(Level.GetFirstTime()==0){
			SetFirstTimeThings();
		}
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (Input.GetJoystickNames ().Length > 0) {
			Gamepad_Connected.SetActive(true);
			controller_connected = true;
		} else {
			UICamera.selectedObject = null;
			controller_connected = false;
		}
		transition.gameObject.SetActive (true);
		fade_to_transparent = true;

		// The "#,###" pattern writes nothing for zero, which is why "0" is set explicitly.
		if(Level.GetGold() == 0) {
			val_coins.text = "0";
		} else {
			val_coins.text = Level.GetGold().ToString("#,###");
		}
		if(Level.GetTotalXP() == 0) {
			val_xp.text = "0";
		} else {
			val_xp.text = Level.GetTotalXP().ToString("#,###");
		}

		if(Level.GetTotalTime() != 0) {
			// Stored time is in seconds, so 150 gives 2.5 and shows "2.5 MIN".
			progress_minsplayed.text = ((float)Level.GetTotalTime() / (float)60).ToString("##.0")+" MIN";
		} else {
			progress_minsplayed.text = "0 MIN";
		}

		progress_distance.text = Level.GetTotalDistance().ToString("n0")+" KM";
		progress_curr_level.text = Level.GetLevel().ToString();

		// Each level spans 10000 XP. With 25000 XP at level 3, 25000 − 20000 = 5000, so the bar
		// sits at 0.5.
		float val_cur = Level.GetTotalXP() - (10000*(Level.GetLevel()-1));
		float val_target = (val_cur/10000);
		progress_slider.value = val_target;

		// VolumeFader leaves the listener at 0 before a scene load, and AudioListener settings are
		// global, so time scale and audio are restored here.
		Time.timeScale = 1;

		AudioListener.volume = 1;
		AudioListener.pause = false;

		// The selection goes back to single-player mode 0, map 0 and level 0, and mode 0 is marked
		// purchased.
		Level.multiplayer = 0;
		Level.map = 0;
		Level.map_level = 0;
		Level.SetGameMode(0);
		Level.SetPurchasedMode(0,1);

		// Opens the first level of modes 0–14. Only state 0 is overwritten, so a completed first
		// level (state 2) stays completed.
		for (int i = 0; i < 15; i++) {
			if(Level.GetLevelInfo(i,0)==0){
				Level.SetLevelInfo(i,0,1);
			}
		}

		// The main panel is visible when the scene loads, and marking it active lets CloseOthers
		// hide it on the first switch.
		Panel_Main.is_active = true;
		Level.SetPlayTimes(Level.GetPlayTimes() + 1);

		// Every fourth launch (4, 8, 12…) opens the rate panel until the game is marked rated.
		if (Level.GetPlayTimes () % 4 == 0 && Level.GetPlayTimes () > 0 && Level.GetGameRated () == 0) {
			SetPanel(7);
		}

		// Below device range 2 the dust effect stays off for the whole scene; only at range 2 does
		// SetPanel toggle it.
		if (Level.GetDeviceRange() < 2) {
			dust_particles_ui.SetActive(false);
		}
	}
	void Start(){
		
		// Sign-in is not attempted here. Update does it three seconds later if the player is still
		// signed out.
		last_update_logingpg = Time.time;
		login_gpg = true;

		Prime31.FacebookAndroid.init(true);
		Prime31.Facebook.instance.debugRequests = true;
		Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);

		// No banner is created when ads were removed or a gamepad was found in Awake.
		if (Level.GetRemoveAds () == 0 && MainMenu.controller_connected == false) {
			Prime31.AdMobAndroid.createBanner("YOUR_ADMOB_BANNER_UNIT_ID",AdMobAndroidAd.smartBanner,AdMobAdPlacement.BottomCenter);
		}

		// A login flag stored by sessionOpenedEvent reopens the Facebook session on later
		// launches.
		if (Level.GetFbLogin () == 1) {
			Prime31.FacebookAndroid.loginWithReadPermissions (new string[] { "email", "user_birthday", "user_friends" });
		}

		btn_startgame.SetActive (false);
		DoAchievements ();
		RefreshCoins ();
	}

	
	void OnEnable() {
		// Each handler added here is removed in OnDisable, so callbacks never reach a disabled
		// menu and repeated enables do not stack duplicates.
		Prime31.FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		Prime31.FacebookManager.shareDialogSucceededEvent += shareDialogSucceededEvent;
		Prime31.GPGManager.loadSnapshotSucceededEvent += loadSnapshotSucceededEvent;
		Prime31.GPGManager.snapshotListUserSelectedSnapshotEvent += snapshotListUserSelectedSnapshotEvent;
	}
	
	void OnDisable() {
		Prime31.FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		Prime31.FacebookManager.shareDialogSucceededEvent -= shareDialogSucceededEvent;
		Prime31.GPGManager.loadSnapshotSucceededEvent -= loadSnapshotSucceededEvent;
		Prime31.GPGManager.snapshotListUserSelectedSnapshotEvent -= snapshotListUserSelectedSnapshotEvent;
	}
	
	void Update () {
		// Level.showads requests one interstitial. The request waits until an ad is available and
		// is cleared once the ad is shown.
		if (Level.GetRemoveAds () == 0 && Level.showads == 1) {
			if (Heyzap.HZInterstitialAd.IsAvailable()) {
				Heyzap.HZInterstitialAd.Show ();
				Level.showads = 0;
			}
		}

		// On any other panel Escape acts as Back. On the main panel, a second press within two
		// seconds of the first opens the quit panel (14), and a later press restarts the
		// two-second window.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if(currentPanel!=0){
				Back ();
			}else{
				if(!clicked_once){
					clicked_once = true;
					last_update = Time.time;
				}else{
					if(Time.time < last_update + 2f){
						SetPanel(14);
					}else{
						clicked_once = true;
						last_update = Time.time;
					}
				}
			}
		}

		if (login_gpg == true) {
			// This fires at most once, because login_gpg is cleared before authenticate. If the
			// player is already signed in, the check just repeats each frame.
			if (Time.time - last_update_logingpg > 3f && !Prime31.PlayGameServices.isSignedIn ()) {
				login_gpg = false;
				Prime31.PlayGameServices.setWelcomeBackToastSettings (Prime31.GPGToastPlacement.Bottom, 10);
				Prime31.PlayGameServices.authenticate ();
			}
		}
	}

	/// <summary>
	/// Maps each panel to its parent: level (5) and free ride (6) go to mode (3), and mode goes to
	/// the multiplayer panel (8) in multiplayer or to main otherwise. The lobby (12) leaves its
	/// room first, and every other panel goes to main.
	/// </summary>
	public void Back(){
		if (currentPanel == 5) {
			SetPanel (3);
		} else if (currentPanel == 6) {
			SetPanel (3);
		} else if (currentPanel == 3) {
			if (Level.multiplayer == 1) {
				SetPanel (8);
				multiplayer_gpgs.ClearPlayersList ();
			} else {
				SetPanel (0);
			}
		} else if (currentPanel == 12) {
			Prime31.GPGMultiplayer.leaveRoom ();
			multiplayer_gpgs.ClearPlayersList ();
			SetPanel (8);
		} else {
			SetPanel (0);
		}
	}

	/// <summary>
	/// Numbers with no panel here, such as 4, 9 or anything above 16, show nothing, but CloseOthers
	/// still hides every active panel.
	/// </summary>
	public void SetPanel(int p){
		lastPanel = currentPanel;
		currentPanel = p;
		if(p==0){
			Panel_Main.Show(true);
		}
		else if(p==1){
			Panel_About.Show(true);
		}
		else if(p==2){
			Panel_Settings.Show(true);
		}else if(p==3){
			Panel_Mode.Show(true);
			// The background fades out while the mode panel is open, and CloseOthers fades it back
			// in when that panel is left.
			StartCoroutine(FadeOuter(background_texture,0.5f));
			if (Level.GetDeviceRange () == 2) {
				dust_particles_ui.SetActive (false);
			}
		}else if(p==5){
			Panel_Level.Show(true);
		}
		else if(p==6){
			Panel_FreeRide.Show(true);
		}
		else if(p==7){
			Panel_Rate.Show(true);
		}else if(p==8){
			Panel_Multiplayer.Show(true);
		}else if(p==10){
			Panel_Stats.Show(true);
		}else if(p==11){
			Panel_GetMoney.Show(true);
		}else if(p==12){
			Panel_Multiplayer_Lobby.Show(true);
		}else if(p==13){
			Panel_Invite_Friend.Show(true);
		}else if(p==14){
			Panel_BeforeQuit.Show(true);
		}else if(p==15){
			Panel_GiftBox.Show(true);
		}else if(p==16){
			Panel_Cloud.Show(true);
		}

		// At device range 2 the dust is hidden only while the mode panel is shown.
		if (p != 3 && Level.GetDeviceRange () == 2) {
			dust_particles_ui.SetActive (true);
		}
		// This runs after the new panel is shown, so only the others are hidden.
		CloseOthers(currentPanel);
	}
	/// <summary>
	/// Only panels whose is_active flag is set receive Hide, so each panel's flag must match
	/// whether it is on screen.
	/// </summary>
	public void CloseOthers(int p){
		if(p!=0 && Panel_Main.is_active==true){
			Panel_Main.Hide(true);
		}
		if(p!=1 && Panel_About.is_active==true){
			Panel_About.Hide(true);
		}
		if(p!=2 && Panel_Settings.is_active==true){
			Panel_Settings.Hide(true);
		}
		if(p!=3 && Panel_Mode.is_active==true){
			Panel_Mode.Hide(true);
			StartCoroutine(FadeIn(background_texture,0.5f, false));
		}
		if(p!=5 && Panel_Level.is_active==true){
			Panel_Level.Hide(true);
		}
		if(p!=6 && Panel_FreeRide.is_active==true){
			Panel_FreeRide.Hide(true);
		}
		if(p!=7 && Panel_Rate.is_active==true){
			Panel_Rate.Hide(true);
		}
		if(p!=8 && Panel_Multiplayer.is_active==true){
			Panel_Multiplayer.Hide(true);
		}
		if(p!=10 && Panel_Stats.is_active==true){
			Panel_Stats.Hide(true);
		}
		if(p!=11 && Panel_GetMoney.is_active==true){
			Panel_GetMoney.Hide(true);
		}		
		if(p!=12 && Panel_Multiplayer_Lobby.is_active==true){
			Panel_Multiplayer_Lobby.Hide(true);
		}
		if(p!=13 && Panel_Invite_Friend.is_active==true){
			Panel_Invite_Friend.Hide(true);
		}	
		if(p!=14 && Panel_BeforeQuit.is_active==true){
			Panel_BeforeQuit.Hide(true);
		}
		if(p!=15 && Panel_GiftBox.is_active==true){
			Panel_GiftBox.Hide(true);
		}
		if(p!=16 && Panel_Cloud.is_active==true){
			Panel_Cloud.Hide(true);
		}
	}

	int mod (int x, int m) {
		return (x%m + m)%m;
	}

	public void RefreshCoins(){
		if(Level.GetGold() == 0) {
			val_coins.text = "0";
		} else {
			val_coins.text = Level.GetGold().ToString("#,###");
		}
		if(Level.GetTotalXP() == 0) {
			val_xp.text = "0";
		} else {
			val_xp.text = Level.GetTotalXP().ToString("#,###");
		}

		// Counts seconds since the Unix epoch, to compare with the stored time of the last
		// rewarded video.
		System.TimeSpan ts = (System.DateTime.UtcNow - new System.DateTime(1970,1,1)); 
		int timestamp = (int)ts.TotalSeconds;

		if(Level.GetFbLiked()==1){
			gift_like.SetActive(false);
		}else{
			gift_like.SetActive(true);
		}

		if(Level.GetYoutubeSubscribed()==1){
			gift_subscribe.SetActive(false);
		}else{
			gift_subscribe.SetActive(true);
		}

		if(Level.GetGoogleFollowed()==1){
			gift_followgoogle.SetActive(false);
		}else{
			gift_followgoogle.SetActive(true);
		}

		if(Level.GetInstaFollowed()==1){
			gift_instagram.SetActive(false);
		}else{
			gift_instagram.SetActive(true);
		}

		// 21600 seconds is six hours. A reward 10000 seconds ago keeps the video gift hidden,
		// while one 30000 seconds ago shows it.
		if(timestamp - Level.GetLastTimeRewardedVideo() < 21600){
			gift_rewarded.SetActive(false);
		}else{
			gift_rewarded.SetActive(true);
		}

		// The gift box button is hidden once every gift is used up or cooling down, and nothing
		// here shows it again.
		if(Level.GetFbLiked()==1 && Level.GetYoutubeSubscribed()==1 && Level.GetGoogleFollowed()==1 && Level.GetInstaFollowed()==1 && timestamp - Level.GetLastTimeRewardedVideo() < 21600){
			btn_giftbox.SetActive(false);
		}
	}

	/// <summary>
	/// This has the same effect as StartGame: the transition sprite fades to opaque over one second
	/// and then "LoadGameplay" loads, while the volume fades to zero in 0.8 seconds, before the
	/// load.
	/// </summary>
	public void Continue(){
		transition.gameObject.SetActive (true);
		StartCoroutine(FadeIn(transition,1,true));
		Level.loadGame = 1;
		StartCoroutine(VolumeFader(false,0.8f));
	}
	public void StartGame(){
		transition.gameObject.SetActive (true);
		Level.loadGame = 1;
		StartCoroutine(FadeIn(transition,1,true));
		StartCoroutine(VolumeFader(false,0.8f));
	}

	void LateUpdate () {
		// Awake sets fade_to_transparent, so the tween is configured and played once: after a
		// two-second delay, the transition fades from 1 to 0 over 2.5 seconds.
		if (fade_to_transparent == true) {
			transition_tween.delay = 2f;
			transition_tween.duration = 2.5f;
			transition_tween.from = 1f;
			transition_tween.to = 0f;
			transition_tween.Play();
			fade_to_transparent = false;
		}

		// Replays the gift box animation every seven seconds. last_update_giftbox starts at 0, so
		// the first play comes seven seconds after startup.
		if (Time.time - last_update_giftbox > 7f) {
			anim_giftbox.Play();
			last_update_giftbox = Time.time;
		}
	}

	/// <summary>
	/// Alpha always starts at 0 and rises linearly with frame time. The final assignment makes it
	/// exactly 1 even when the last frame overshoots, and only then is the scene loaded.
	/// </summary>
	public IEnumerator FadeIn(UIWidget w, float durationInSeconds, bool load_level){
		float currentTime = 0;
		while (currentTime < durationInSeconds)
		{
			float newAlpha = Mathf.Lerp(0, 1, (currentTime / durationInSeconds));
			w.alpha = newAlpha;
			currentTime += Time.deltaTime;
			yield return null;
		}
		w.alpha = 1;
		if (load_level) {
			Application.LoadLevel("LoadGameplay");
		}
	}

	/// <summary>
	/// The fade starts from the current alpha, so a fade that begins partway through has no jump.
	/// </summary>
	private IEnumerator FadeOuter(UIWidget w, float durationInSeconds){
		float startA = w.alpha;
		float currentTime = 0;
		while (currentTime < durationInSeconds)
		{
			float newAlpha = Mathf.Lerp(startA, 0, (currentTime / durationInSeconds));
			w.alpha = newAlpha;
			currentTime += Time.deltaTime;
			yield return null;
		}
		w.alpha = 0;
	}

	private void SetFirstTimeThings(){
		Level.SetFirstTime(1);
		Level.SetSensitivity(0.75f);
	}

	/// <summary>
	/// When on is true the volume rises from 0 to 1; otherwise it falls from its current value to
	/// 0. Both end on the exact target.
	/// </summary>
	IEnumerator VolumeFader(bool on, float durationInSeconds)
	{
		if(on==true){
			float currentTime = 0;
			while (currentTime < durationInSeconds)
			{
				float newVolume = Mathf.Lerp(0, 1, (currentTime / durationInSeconds));
				AudioListener.volume = newVolume;
				currentTime += Time.deltaTime;
				yield return null;
			}
			AudioListener.volume = 1;
		}else{
			float startA = AudioListener.volume;
			float currentTime = 0;
			while (currentTime < durationInSeconds)
			{
				float newVolume = Mathf.Lerp(startA, 0, (currentTime / durationInSeconds));
				AudioListener.volume = newVolume;
				currentTime += Time.deltaTime;
				yield return null;
			}
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// A LevelButton calls this before tinting itself, so the tiles of all nine modes return to
	/// white.
	/// </summary>
	public void UnselectLevelButtons (){
		for(int i=0; i<mode0_level_buttons.Length;i++){
			mode0_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode1_level_buttons.Length;i++){
			mode1_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode2_level_buttons.Length;i++){
			mode2_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode3_level_buttons.Length;i++){
			mode3_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode4_level_buttons.Length;i++){
			mode4_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode5_level_buttons.Length;i++){
			mode5_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode6_level_buttons.Length;i++){
			mode6_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode7_level_buttons.Length;i++){
			mode7_level_buttons[i].Unselect();
		}
		for(int i=0; i<mode8_level_buttons.Length;i++){
			mode8_level_buttons[i].Unselect();
		}
	}

	void  sessionOpenedEvent() {
		Debug.Log("Successfully logged in to Facebook");
		// The flag is stored so that Start reopens the session on the next launch.
		Level.SetFbLogin (1);
		btn_loginfb.SetActive (false);
		fb_container.SetActive (true);

		getUserFBData();

		// Every fifth launch with a valid session opens the invite panel until an invite has been
		// rewarded.
		if (Level.GetPlayTimes() % 5 == 0 && Level.GetPlayTimes() > 0 && Level.GetFbInvited() == 0 && Prime31.FacebookAndroid.isSessionValid()) {
			SetPanel(13);
		}
	}

	void getUserFBData(){
		string[] names = null;
		string userId = string.Empty;
		Prime31.Facebook.instance.getMe( ( response, result ) =>
		                               {
			Debug.Log("get me is ok" + result.id.ToString());
			userId = result.id;
			
			Level.SetFBUserID(userId);
			Level.SetFBName(result.name);
			Level.SetFBEmail(result.email);
			// The name is split on spaces: a three-word name puts the first word in first_name and
			// the second in last_name, and the third is dropped.
			names = result.name.Split (' ');
			if(names[0] != null){
				first_name.text = names[0];
			}
			if(names.Length > 1 && names[1] != null){
				last_name.text = names[1];
			}
			// GetImage downloads the profile picture and sets it when it arrives.
			StartCoroutine(GetImage("http://graph.facebook.com/"+userId+"/picture?type=square"));
		});
	}

	void shareDialogSucceededEvent( string postId ){
		// Only a share that began with invite_pressed set counts. Clearing the flag first grants
		// the 10 coins once per invite.
		if (invite_pressed == true) {
			invite_pressed = false;
			Level.SetFbInvited(1);
			Level.SetGold(Level.GetGold()+10);
			SetPanel(0);
			RefreshCoins();
		}
	}

	IEnumerator GetImage(string url)
	{
		WWW myW = new WWW(url);
		// Waits for the download to finish, then shrinks the texture to 67 by 67 before showing
		// it.
		yield return myW;
		myW.texture.Resize(67,67);
		profile_pic.mainTexture = myW.texture ;
	}

	public void SaveToCloud(){
		string levelsinfoformat = string.Empty;
		for (int i = 0; i < 10; i++) {
			for (int j = 0; j < 10; j++) {
				string new_frag = i.ToString()+"."+j.ToString()+"."+Level.GetLevelInfo(i,j)+"."+Level.GetLevelStars(i,j);
				levelsinfoformat+=new_frag+",";
			}
		}

		CloudSaveMessage message = new CloudSaveMessage();
		message.xp = Level.GetTotalXP();
		message.coins = Level.GetGold();
		message.level = Level.GetLevel();
		message.levels_info = levelsinfoformat;

		byte[] data = message.Serialize();

		// The slot name joins local hour, minute, second, day, month and year without separators.
		string saveSlot = System.DateTime.Now.Hour.ToString()+System.DateTime.Now.Minute.ToString()+System.DateTime.Now.Second.ToString()+System.DateTime.Now.Day.ToString()+System.DateTime.Now.Month.ToString()+System.DateTime.Now.Year.ToString();
		// When snapshots conflict, Play Games keeps the most recently modified one.
		Prime31.PlayGameServices.saveSnapshot("SaveGame"+saveSlot,true,data,"Saved Game",Prime31.GPGSnapshotConflictPolicy.MostRecentlyModified);
	}

	void loadSnapshotSucceededEvent(Prime31.GPGSnapshot snapshot){
		Debug.Log("entered snapshot...");
		// Cloud values replace local XP, coins and level outright rather than merging with them.
		CloudSaveMessage message = CloudSaveMessage.Deserialize(snapshot.snapshotData);
		Level.SetTotalXP(message.xp);
		Level.SetGold(message.coins);
		Level.SetLevel(message.level);

		string[] levelinfofrags = message.levels_info.Split(',');
		for(int i=0; i<levelinfofrags.Length; i++){
			string[] contained = levelinfofrags[i].Split('.');
			// Fragments with fewer than three dot-separated parts, such as the empty one after the
			// final comma, are skipped.
			if(contained.Length>2){ // if it is actually containing some meaningful data
				int a = int.Parse(contained[0]);
				int b = int.Parse(contained[1]);
				int c = int.Parse(contained[2]);
				int d = int.Parse(contained[3]);
				Level.SetLevelInfo(a,b,c);
				Level.SetLevelStars(a,b,d);
			}
		}
		// The tiles redraw from the restored states before the labels are updated.
		RefreshLevels ();

		if(Level.GetGold() == 0) {
			val_coins.text = "0";
		} else {
			val_coins.text = Level.GetGold().ToString("#,###");
		}
		if(Level.GetTotalXP() == 0) {
			val_xp.text = "0";
		} else {
			val_xp.text = Level.GetTotalXP().ToString("#,###");
		}
		Debug.Log ("finished");
	}

	void snapshotListUserSelectedSnapshotEvent( Prime31.GPGSnapshotMetadata metadata ){
		Debug.Log("snapshotListUserSelectedSnapshotEvent");
		// The snapshot the player picked from the list is loaded by name, and its data arrives in
		// loadSnapshotSucceededEvent.
		Prime31.PlayGameServices.loadSnapshot(metadata.name);
	}
	public void DayNight(int x){
	}
	public void WeatherChange(int x){
	}
	
	/// <summary>
	/// Completing the tenth level (index 9) of a mode from 0 to 8 unlocks that mode's achievement.
	/// This runs on every Start, so earlier completions are sent again.
	/// </summary>
	public void DoAchievements(){
		if (Level.GetLevelInfo (0, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE0");
		}
		if (Level.GetLevelInfo (1, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE1");
		}
		if (Level.GetLevelInfo (2, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE2");
		}
		if (Level.GetLevelInfo (3, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE3");
		}
		if (Level.GetLevelInfo (4, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE4");
		}
		if (Level.GetLevelInfo (5, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE5");
		}
		if (Level.GetLevelInfo (6, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE6");
		}
		if (Level.GetLevelInfo (7, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE7");
		}
		if (Level.GetLevelInfo (8, 9) == 2) {
			ach_wrapper.UnlockAchievement("YOUR_ACHIEVEMENT_ID_MODE8");
		}
	}

	/// <summary>
	/// Runs after a cloud load so every tile redraws from the restored Level data.
	/// </summary>
	public void RefreshLevels(){
		for(int i=0; i<mode0_level_buttons.Length;i++){
			mode0_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode1_level_buttons.Length;i++){
			mode1_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode2_level_buttons.Length;i++){
			mode2_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode3_level_buttons.Length;i++){
			mode3_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode4_level_buttons.Length;i++){
			mode4_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode5_level_buttons.Length;i++){
			mode5_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode6_level_buttons.Length;i++){
			mode6_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode7_level_buttons.Length;i++){
			mode7_level_buttons[i].Refresh();
		}
		for(int i=0; i<mode8_level_buttons.Length;i++){
			mode8_level_buttons[i].Refresh();
		}
	}
}
