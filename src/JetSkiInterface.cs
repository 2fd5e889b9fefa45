/*
 * Runs the jet-ski game's menus and race HUD as a finite state machine, using movie clips shown on
 * a pumpkin display stage. StartInterface registers seven states (Void, Loading, start page,
 * in-game page and three reward pages), each with enter, exec and exit callbacks, then starts
 * loading the saved level. A StartLevelMessage goes from StartLevel into the Loading state. Its
 * coroutine streams and loads the scene, tells the game managers, and then opens the start page or
 * the race. PlayerPersistentData keeps level progress, scores and best laps in PlayerPrefs, and
 * the reward pages advance and save it. During a race, a stack of named popups pauses the master
 * time source, and short-lived animated clips share one list so they can be paused, resumed and
 * cleared together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Core;
using DALTETEC.Math;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.text;

public class JetSkiInterface : FiniteStateMachine
{
	/// <summary>
	/// Play order of the scenes: the saved level number and StartLevelMessage.levelIndex are
	/// positions in this array, so index 0 loads "level_2".
	/// </summary>
	public static string[] LevelNames = { "level_2", "level_1", "level_3", "level_4", "level_5" };
	/// <summary>
	/// Read once at static initialisation (5 here). It sizes the best-lap array and is the value
	/// NextLevel counts up to.
	/// </summary>
	public static int LevelsCount = LevelNames.Length;
	/// <summary>
	/// Parallel to LevelNames, giving the maps clip's frame for each scene. For example, scene
	/// "level_2" sits at index 0, so OnIngameEnter stops the maps on frame 2.
	/// </summary>
	public static int[] LevelIndices = { 2, 1, 3, 4, 5 };

	/// <summary>
	/// Carries the target into the Loading state: levelIndex selects the scene from LevelNames, and
	/// goToStartPage picks whether loading ends on the start page or straight in the race.
	/// </summary>
	public class StartLevelMessage
	{
		public int levelIndex;
		/// <summary>
		/// The true default is always overwritten, because the only constructor assigns both
		/// fields.
		/// </summary>
		public bool goToStartPage = true;

		public StartLevelMessage(int _levelIndex, bool _goToStartPage)
		{
			levelIndex = _levelIndex;
			goToStartPage = _goToStartPage;
		}
	}

	/// <summary>
	/// Progress and records held in PlayerPrefs. currentLevel runs from 0 up to LevelsCount, and it
	/// only equals LevelsCount after the last race, until Reset.
	/// </summary>
	public class PlayerPersistentData
	{
		private int currentLevel = 0;
		private int totalScore = 0;
		private int bestScore = 0;
		private float[] bestLaps = new float[LevelsCount];

		/// <summary>
		/// Loads stored values at construction, so a fresh instance reflects the last Save.
		/// </summary>
		public PlayerPersistentData()
		{
			Load();
		}

		/// <summary>
		/// The level must be 0 to LevelsCount-1. Any other index throws IndexOutOfRangeException.
		/// </summary>
		public float GetBestLap(int level)
		{
			return bestLaps[level];
		}

		public void SetBestLap(int level, float lapTime)
		{
			bestLaps[level] = lapTime;
		}

		/// <summary>
		/// Indexes by currentLevel, so it throws while currentLevel equals LevelsCount. Call it
		/// only between a Reset or a load and the last race's NextLevel.
		/// </summary>
		public float GetCurrentBestLap()
		{
			return bestLaps[currentLevel];
		}

		public void SetCurrentBestLap(float lapTime)
		{
			bestLaps[currentLevel] = lapTime;
		}

		public int GetTotalScore()
		{
			return totalScore;
		}

		/// <summary>
		/// bestScore only ever rises to match a larger total, and Reset leaves it alone, so it
		/// survives new runs.
		/// </summary>
		public void SetTotalScore(int newTotalScore)
		{
			totalScore = newTotalScore;
			if (bestScore < totalScore) {
				bestScore = totalScore;
			}
		}

		public int GetCurrentLevel()
		{
			return currentLevel;
		}

		/// <summary>
		/// Pre-increments, then compares. With 5 levels, a currentLevel of 4 becomes 5 and returns
		/// true, while 0 to 3 return false. The counter is not wrapped, so the caller must Reset
		/// it.
		/// </summary>
		public bool NextLevel()
		{
			if (LevelsCount == ++currentLevel) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Starts a new run while keeping bestScore and every best lap.
		/// </summary>
		public void Reset()
		{
			currentLevel = 0;
			totalScore = 0;
		}

		/// <summary>
		/// Passes the current field values as defaults, so missing keys on a first run keep the
		/// zeros. Best laps use keys "bl0" to "bl4".
		/// </summary>
		public void Load()
		{
			currentLevel = PlayerPrefs.GetInt("cl", currentLevel);
			totalScore = PlayerPrefs.GetInt("ts", totalScore);
			Debug.Log("LOAD TOTAL SCORE" + totalScore);
			bestScore = PlayerPrefs.GetInt("bs", bestScore);
			for (int i = 0; i < LevelsCount; ++i) {
				bestLaps[i] = PlayerPrefs.GetFloat("bl" + i, bestLaps[i]);
			}
			// A run saved after its last race has ended: Reset before the level is used.
			if (LevelsCount == currentLevel) {
				Reset();
			}
		}

		/// <summary>
		/// Writes the same keys Load reads, then PlayerPrefs.Save flushes them to storage.
		/// </summary>
		public void Save()
		{
			PlayerPrefs.SetInt("cl", currentLevel);
			PlayerPrefs.SetInt("ts", totalScore);
			Debug.Log("SAVE TOTAL SCORE" + totalScore);
			PlayerPrefs.SetInt("bs", bestScore);
			for (int i = 0; i < LevelsCount; ++i) {
				PlayerPrefs.SetFloat("bl" + i, bestLaps[i]);
			}
			PlayerPrefs.Save();
		}
	}

	public PlayerPersistentData PlayerData { get { return playerData; } }
	/// <summary>
	/// Derived from the scene that is loaded now, not from saved progress, and -1 when that scene
	/// is not in LevelNames. It can differ from PlayerData.GetCurrentLevel, for example during a
	/// Try Again on an earlier scene.
	/// </summary>
	public int CurrentLevel { get { return System.Array.IndexOf(LevelNames, Application.loadedLevelName); } }
	public MovieClip Ingame { get { return mcIngame; } }
	public MovieClip Maps { get { return mcMaps; } }

	/// <summary>
	/// State ids used as keys in the FSM. Void and Loading are negative and show no page.
	/// </summary>
	public static int Void		= -2;
	public static int Loading	= -1;
	public static int StartPage	= 0;
	public static int IngamePage = 1;
	public static int RewardPage = 2;
	public static int NegRewardPage = 3;
	public static int FinalRewardPage = 4;

	protected Stage stage;
	protected PlayerPersistentData playerData;
	protected bool inPause = false;

	// Game Managers
	protected JetSkiGameManager gameManager;
	protected JetSkiSoundsManager soundsManager;

	// Swf Objects
	protected MovieClip mcOffgame;
	protected MovieClip mcPopup;
	protected TextField tfTotalScore;
	protected TextField tfAverageSpeed;
	protected TextField tfAverageSpeedScore;
	protected TextField tfCurrentScore;
	protected TextField tfPlacementBonusPlace;
	protected TextField tfPlacementBonusScore;
	protected TextField tfLevelLabel;
	protected MovieClip btMenu;
	protected MovieClip btBack;
	protected MovieClip btContinueSP;
	protected MovieClip btTryAgain;
	protected MovieClip btPlayAgain;
	protected MovieClip mcNorronorLogo;

	// Cached states data
	protected string currentStateLabel;
	/// <summary>
	/// Every button handler returns early while this is false. Only LockInput and UnlockInput
	/// change it.
	/// </summary>
	protected bool inputEnabled = true;
	protected string Instruction_text = "FINISH IN 3rd PLACE OR ABOVE TO UNLOCK THE NEXT RACE";
	/// <summary>
	/// Running score for the whole run. InitIngameVariables seeds it from the saved total, and
	/// OnRewardEnter rebuilds it.
	/// </summary>
	protected int totalGameScore = 0;
	private StartLevelMessage startLevelMsg;
	private MovieClip mcLoadingBar;

	/*
	 * start page
	 */
	protected MovieClip mcStartpage;
	protected MovieClip btPlayStart;
	protected MovieClip btMoreGames;
	protected MovieClip btHighscore;
	protected MovieClip mcBlackFade;
	// fx
	protected MovieClip mcDropsStartpage;
	/// <summary>
	/// Master-clock time of the last start-page engine sound. The next one plays after
	/// timeToPlayEngineSound more seconds.
	/// </summary>
	protected float engineSoundTimer = 0;
	protected float timeToPlayEngineSound = 0;

	/*
	 * reward page
	 */

	// speed average for reward page
	protected int avgSpeed = 0;
	protected MovieClip btContinue;
	protected bool lastReward = false;

	/*
	 * in game page
	 */
	protected MovieClip mcIngame;
	protected MovieClip mcPosition;
	protected MovieClip btAudio;
	protected MovieClip btSoundOff;
	protected MovieClip btSoundOn;
	protected MovieClip btHelp;
	protected MovieClip btPlay;
	protected MovieClip btPause;
	protected MovieClip btQuit;
	protected TextField tfBestLapLabel;
	protected TextField tfBestLapTime;
	protected TextField tfScoreLabel;
	protected TextField tfScore;
	protected TextField tfPos;
	protected TextField tfPosLabel;
	protected TextField tfTimeLabel;
	protected TextField tfTime;
	protected TextField tfLapLabel;
	protected TextField tfLap;
	// ingame popup
	protected MovieClip mcPopupIngame;
	protected MovieClip mcHelpStart;
	protected MovieClip btYes;
	protected MovieClip btNo;
	protected MovieClip btPlayPopup;
	// speedometer
	protected MovieClip mcSpeedometer;
	protected MovieClip mcNeedle;
	protected TextField tfSpeed1;
	protected TextField tfSpeed2;
	// Ingame player data caching
	protected int currentLevelScore = 0;

	protected int totalLaps = 0;
	protected int lap = 0;
	protected int speed = 0;
	protected int hudSpeed = 0;
	protected int position = 0;
	protected string posApex = "";
	protected float rTime = 0;
	protected float needleRotation = 0;

	// popup stack
	protected LinkedList<string> popups = new LinkedList<string>();
	// flyier arrays
	protected List<MovieClip> flyiersList = new List<MovieClip>();
	// drops flyier data
	protected bool dropActive = false;
	// map object
	protected MovieClip mcMaps;
	// race data
	protected VehicleRaceData humanVehicleRaceData;
	protected VehiclePhysicsSimple humanVehiclePhysics;
	protected VehicleTrackData humanTrackData;
	// support tutorial flyier
	protected float tutorialFlyierTimer = -1; // it represents the time to wait after counting
	protected float tutorialFlyierTimeToView = 0; // it represents the total time to wait
	// support variable for wrong way flyier
	protected bool wrongWayActive = false;

	/*
	 * offgame help
	 */
	protected MovieClip mcOffgameHelp;
	protected MovieClip mcPopupOffgameHelp;

	protected MovieClip btHelpBack;
	protected MovieClip btHelpSoundOn;
	protected MovieClip btHelpSoundOff;
	protected MovieClip btHelpMenu;
	protected MovieClip btHelpHelp;
	/*
	 * GUI
	 */
	void OnGUI()
	{
		if (JetSkiInterface.StartPage == this.State)
		{
		}
	}

	/*
	 * Start
	 */
	private void StartInterface()
	{
		// Loads player data from PlayerPrefs, then binds the stage of the overlay camera named
		// "UICamera" and the two manager components on the "GameManagers" object.
		playerData = new PlayerPersistentData();

		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		stage = MovieClipOverlayCameraBehaviour.instance.stage;

		gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<JetSkiGameManager>();
		soundsManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<JetSkiSoundsManager>();

		// add states
		FSMObject.Function nullFunction = delegate (FSMObject self, float time) {};
		fsmObject.AddState(Void, nullFunction, nullFunction, nullFunction);
		fsmObject.AddState(Loading, OnLoadingEnter, OnLoadingExec, OnLoadingExit);
		fsmObject.AddState(StartPage, OnStartEnter, OnStartExec, OnStartExit);
		fsmObject.AddState(IngamePage, OnIngameEnter, OnIngameExec, OnIngameExit);
		fsmObject.AddState(RewardPage, OnRewardEnter, OnRewardExec, OnRewardExit);
		fsmObject.AddState(NegRewardPage, OnNegRewardEnter, OnNegRewardExec, OnNegRewardExit);
		fsmObject.AddState(FinalRewardPage, OnFinalRewardEnter, OnFinalRewardExec, OnFinalRewardExit);

		// Starts loading the saved level, ending on the start page rather than in the race.
		StartLevel(new StartLevelMessage(playerData.GetCurrentLevel(), true));
	}

	/*
	 * Public functions
	 */
	private void StartLevel(StartLevelMessage msg)
	{
		// The message must be stored before the state changes, because OnLoadingEnter reads it at
		// once. The other handlers reach this private method through SendMessage("StartLevel").
		startLevelMsg = msg;
		this.State = Loading;
	}

	private void GoToReward() {
		// Places 1 to 3 open the normal reward page, and 4 or higher open the negative one. A
		// position still at the initial -1 also counts as under 4.
		if (position < 4) {
			this.State = RewardPage;
		} else {
			this.State = NegRewardPage;
		}
	}

	/// <summary>
	/// Swaps the play and pause buttons, stops every listed clip, and opens the pause popup only in
	/// a race with no popup open, so it never stacks over quit or help.
	/// </summary>
	private void OnPause() {
		if (null != btPause) {
			btPause.visible = false;
			btPlay.visible = true;
		}
		PauseFlyiers();
		if (JetSkiInterface.IngamePage == this.State && popups.Count == 0)
		{
			ShowPopup("paused");
		}
	}

	/// <summary>
	/// Does not close popups or resume time. RemovePopup does that separately.
	/// </summary>
	private void OnResume() {
		if (null != btPause) {
			btPause.visible = true;
			btPlay.visible = false;
		}
		UnpauseFlyiers();
	}

	/// <summary>
	/// Returns (0, 0) until the in-game page has set mcMaps. Otherwise it returns the negated
	/// height of the first map child, rounded, for example (0, -120) for a height of 120.4.
	/// </summary>
	public Tuple<int, int> GetMapOffset()
	{
		if (null == mcMaps)
		{
			return new Tuple<int, int>(0, 0); 
		}
		MovieClip mcMap = mcMaps.getChildAt<MovieClip>(0);
		return new Tuple<int, int>(0, Mathf.RoundToInt(-mcMap.height));
	}

	public void SetState(int state)
	{
		this.State = state;
	}

	/// <summary>
	/// Ignored outside the race. Positions 1, 2 and 3 pick the "st", "nd" and "rd" frames, and
	/// anything else picks "th". Only that frame has its number text written, for example "5".
	/// </summary>
	public void UpdatePlayerPosition(int currentPosition) {
		if (this.State == JetSkiInterface.IngamePage) {
			position = currentPosition;

			string nextLabel = "";
			switch (currentPosition) {
			case 1:
				nextLabel = "st";
				break;
			case 2:
				nextLabel = "nd";
				break;
			case 3:
				nextLabel = "rd";
				break;
			default:
				nextLabel = "th";
				break;
			}

			mcPosition.gotoAndStop(nextLabel);
			if (nextLabel.Equals("th")) {
				tfPos.text = "" + currentPosition;
			}
		}
	}

	/// <summary>
	/// The HUD shows "current/total", for example "3/3". Every call where the lap equals totalLaps
	/// creates another final-lap clip.
	/// </summary>
	public void UpdatePlayerLap(int currentLap) {
		if (this.State == JetSkiInterface.IngamePage) {
			lap = currentLap;
			tfLap.text = "" + currentLap + "/" + totalLaps;
			if (currentLap == totalLaps) {
				CreateFinalLapFlyier("FINAL LAP!");
			}
		}
	}

	/// <summary>
	/// Stretches the small fill so its width becomes textFieldLenght, for example 100/10 gives
	/// scaleX 10 when the fill is 10 wide. It then butts the side blocks against the fill's edges
	/// with 1 unit of overlap, shifts the fill left by half the length, and puts the label over the
	/// left block.
	/// </summary>
	private void StretchButton(string txt, MovieClip mc, int textFieldLenght)
	{
		MovieClip btBlockRight = mc.getChildByName<MovieClip>("mcButtonSmallRightUp");
		MovieClip btBlockLeft = mc.getChildByName<MovieClip>("mcButtonSmallLeftUp");
		MovieClip btBlockFill = mc.getChildByName<MovieClip>("mcButtonSmallFillUp");

		btBlockFill.scaleX = textFieldLenght / btBlockFill.width;
		btBlockRight.x = btBlockFill.x + btBlockFill.width * 0.5f - 1;
		btBlockLeft.x = btBlockFill.x - btBlockLeft.width - btBlockFill.width * 0.5f + 1;
		// center text
		btBlockFill.x -= textFieldLenght * 0.5f;

		// update text
		TextField tfLabel = mc.getChildByName<TextField>("tfLabel");
		tfLabel.text = txt;
		tfLabel.x = btBlockLeft.x;
		tfLabel.width = textFieldLenght;

		// gotoAndStop "up"
		mc.gotoAndStop("up");
	}

	/// <summary>
	/// Sets the frame on the button and on its three blocks, then lays them out for the label
	/// width. With an arrow, text 110, an arrow 20 wide and a left block 15 wide give a width of
	/// 130 and a fill scaleX of (130 - 18) * 0.1 = 11.2. The side blocks are then placed at the
	/// fill's half-width edges, the label starts 35% into the left block, and the arrow follows the
	/// label's right edge.
	/// </summary>
	public void SetButtonState(MovieClip mc, string stateLabel, string txt, int textFieldLength, bool buttonBig, bool arrow = false)
	{
		mc.gotoAndStop(stateLabel);
		MovieClip btBlockRight = mc.getChildByName<MovieClip>(buttonBig ? "mcButtonBigRightUp" : "mcButtonSmallRightUp");
		MovieClip btBlockLeft = mc.getChildByName<MovieClip>(buttonBig ? "mcButtonBigLeftUp" : "mcButtonSmallLeftUp");
		MovieClip btBlockFill = mc.getChildByName<MovieClip>(buttonBig ? "mcButtonBigFillUp" : "mcButtonSmallFillUp");
		MovieClip btArrow = null;

		// update states
		btBlockRight.gotoAndStop(stateLabel);
		btBlockLeft.gotoAndStop(stateLabel);
		btBlockFill.gotoAndStop(stateLabel);

		float textFieldWidth = 0;
		if (arrow)
		{
			btArrow = mc.getChildByName<MovieClip>("mcPlayArrow");
			textFieldWidth = textFieldLength + btArrow.width;
		}
		else
		{
			textFieldWidth = textFieldLength;
		}

		// stretch button fill
		btBlockFill.scaleX = 1;
		btBlockFill.scaleX = (textFieldWidth - (btBlockLeft.width * 0.6f * 2)) * 0.1f;
		// place rigth and left block
		btBlockRight.x = btBlockFill.x + btBlockFill.width * 0.5f - 1;
		btBlockLeft.x = btBlockFill.x - btBlockFill.width * 0.5f - btBlockLeft.width + 1;

		// update tf
		TextField tfLabel = mc.getChildByName<TextField>("tfLabel");
		tfLabel.multiline = false;
		tfLabel.text = txt;
		tfLabel.x = btBlockLeft.x + btBlockLeft.width * 0.35f;
		tfLabel.width = textFieldWidth;

		if (null != btArrow) {
			btArrow.x = tfLabel.x + tfLabel.width;
		}
	}

	/// <summary>
	/// Sizes a button that has separate up, over, down and disabled sets of blocks. In stretch mode
	/// it scales each fill to textFieldLenght and places each side block at its fill's edge.
	/// Otherwise it tiles extra fill copies, which is cumulative if called twice on one button.
	/// </summary>
	private void OnStretchMC(string txt, MovieClip mc, int textFieldLenght, float vOffset = 0, bool stretchButton = false, bool bigButton = true)
	{
		MovieClip btBlockRight = mc.getChildByName<MovieClip>("mcButtonSmallRightUp");
		MovieClip btBlockRightOver = mc.getChildByName<MovieClip>("mcButtonSmallRightOv");
		MovieClip btBlockRightDown = mc.getChildByName<MovieClip>("mcButtonSmallRightDn");
		MovieClip btBlockRightDisable = mc.getChildByName<MovieClip>("mcButtonSmallRightGh");

		MovieClip btBlockLeft = mc.getChildByName<MovieClip>("mcButtonSmallLeftUp");
		MovieClip btBlockLeftOver = mc.getChildByName<MovieClip>("mcButtonSmallLeftOv");
		MovieClip btBlockLeftDown = mc.getChildByName<MovieClip>("mcButtonSmallLeftDn");
		MovieClip btBlockLeftDisable = mc.getChildByName<MovieClip>("mcButtonSmallLeftGh");

		MovieClip btBlockFill = mc.getChildByName<MovieClip>("mcButtonSmallFillUp");
		MovieClip btBlockFillOver = mc.getChildByName<MovieClip>("mcButtonSmallFillOv");
		MovieClip btBlockFillDown = mc.getChildByName<MovieClip>("mcButtonSmallFillDn");
		MovieClip btBlockFillDisable = mc.getChildByName<MovieClip>("mcButtonSmallFillGh");
		// update tf
		TextField tfLabel = mc.getChildByName<TextField>("tfLabel");
		tfLabel.text = txt;

		if (stretchButton)
		{
			// stretching
			btBlockFill.scaleX = textFieldLenght / btBlockFill.width;
			btBlockRight.x = btBlockFill.x + btBlockFill.width * 0.5f;
			btBlockLeft.x = btBlockFill.x - btBlockFill.width * 0.5f;

			btBlockFillOver.scaleX = textFieldLenght / btBlockFillOver.width;
			btBlockRightOver.x = btBlockFillOver.x + btBlockFillOver.width * 0.5f;
			btBlockLeftOver.x = btBlockFillOver.x - btBlockFillOver.width * 0.5f;

			btBlockFillDown.scaleX = textFieldLenght / btBlockFillDown.width;
			btBlockRightDown.x = btBlockFillDown.x + btBlockFillDown.width * 0.5f;
			btBlockLeftDown.x = btBlockFillDown.x - btBlockFillDown.width * 0.5f;

			btBlockFillDisable.scaleX = textFieldLenght / btBlockFillDisable.width;
			btBlockRightDisable.x = btBlockFillDisable.x + btBlockFillDisable.width * 0.5f;
			btBlockLeftDisable.x = btBlockFillDisable.x - btBlockFillDisable.width * 0.5f;

			tfLabel.x = textFieldLenght * 0.5f;
		}
		else
		{
			float chunkWidth = btBlockFill.width;
			// For example, a length of 100 with a 30-wide fill gives ceil(3.33) - 1 = 3 extra
			// chunks at x 30, 60 and 90. Each right block then moves 90 to the right.
			int nChunks = (int)Mathf.Ceil(textFieldLenght / btBlockFill.width) - 1;

			for (int i = 0; i < nChunks; i++)
			{
				MovieClip btFillUp = new MovieClip("Flash/jetski.swf::mcButtonSmallFillUpClass");
				MovieClip btFillOver = new MovieClip("Flash/jetski.swf::mcButtonSmallFillOvClass");
				MovieClip btFillDown = new MovieClip("Flash/jetski.swf::mcButtonSmallFillDnClass");
				MovieClip btFillDisabled = new MovieClip("Flash/jetski.swf::mcButtonSmallFillGhClass");

				btBlockFill.addChild(btFillUp);
				btBlockFillOver.addChild(btFillOver);
				btBlockFillDown.addChild(btFillDown);
				btBlockFillDisable.addChild(btFillDisabled);

				btFillUp.x = chunkWidth * (i + 1);
				btFillOver.x = chunkWidth * (i + 1);
				btFillDown.x = chunkWidth * (i + 1);
				btFillDisabled.x = chunkWidth * (i + 1);
			}
			btBlockRight.x += nChunks * chunkWidth;
			btBlockRightOver.x += nChunks * chunkWidth;
			btBlockRightDown.x += nChunks * chunkWidth;
			btBlockRightDisable.x += nChunks * chunkWidth;
			// Centres the label in the span between the left and right blocks, then moves it by
			// vOffset.
			tfLabel.x = btBlockLeft.x + btBlockLeft.width * 0.5f
			+ (btBlockRight.x - btBlockLeft.x) * 0.5f
			- textFieldLenght * 0.5f;
			tfLabel.y += vOffset;
		}
		tfLabel.width = textFieldLenght;
	}

	/// <summary>
	/// Creates a new offgame clip on the given frame each time it is called. Each state that calls
	/// it removes mcOffgame in its exit, so only one stays on stage.
	/// </summary>
	public void InitOffgame(string offgameLabel) {
		mcOffgame = new MovieClip("Flash/jetski.swf:mcOffgameClass");
		stage.addChild(mcOffgame);

		mcOffgame.gotoAndStop(offgameLabel);

		// Rebinds the shared sound and help button fields to this clip's buttons.
		InitNavBarButtons(mcOffgame);

		btMenu = mcOffgame.getChildByName<MovieClip>("btMenu");
		SetupOffgameButton(btMenu, "");
		mcNorronorLogo = mcOffgame.getChildByName<MovieClip>("mcNorronorLogo");
		mcNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);
	}

	/// <summary>
	/// An empty txt leaves the label as authored in the clip.
	/// </summary>
	public void SetupOffgameButton(MovieClip mc, string txt = "")
	{
		mc.gotoAndStop("up");
		mc.addEventListener(MouseEvent.MOUSE_DOWN, OnOffgameBtnsClick);
		mc.addEventListener(MouseEvent.MOUSE_ENTER, OnOffgameBtnsEnter);
		mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnOffgameBtnsLeave);
		if (txt != "")
		{
			mc.getChildByName<TextField>("tfLabel").text = txt;
		}
	}

	/// <summary>
	/// Plays the click sound, then dispatches on the clip's name. Handlers that load a different
	/// scene go through StartLevel with goToStartPage false, so loading ends in the race. Handlers
	/// that stay in the loaded scene enter IngamePage and unfreeze the vehicles directly.
	/// </summary>
	public void OnOffgameBtnsClick (CEvent evt)
	{
		if (!inputEnabled)
			return;


		transform.root.BroadcastMessage("PlayClick");

		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("dn");
		switch (mc.name)
		{

		case "btContinueSP":
			SetButtonState(btContinueSP, "dn", "CONTINUE", 110, false, true);
			// Loads only when the scene on screen is not the saved level. Otherwise it resumes in
			// place.
			if (Application.loadedLevelName != LevelNames[playerData.GetCurrentLevel()])
			{
				gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
			}
			else
			{
				this.State = IngamePage;
				RacingManager.Instance.SendMessageToVehicles("Unfreeze");
			}
			break;
		case "btContinue":
			 SetButtonState(mc, "dn", "CONTINUE", 110, false, true);
			// lastReward was set by NextLevel in OnRewardEnter. It is true only after the final
			// race, which leads to the final reward page instead of another level.
			if (lastReward) {
				this.State = FinalRewardPage;
				
			} else {
				gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
			}
			break;
		case "btTryAgain":
			SetButtonState(btTryAgain, "dn", "TRY AGAIN", 105, false, true);
			// Replays the current scene without loading. The broadcast goes through the parent
			// hierarchy before the race state is entered again.
			transform.parent.BroadcastMessage("OnStartPageEnter");
			this.State = IngamePage;
			RacingManager.Instance.SendMessageToVehicles("Unfreeze");
			break;
		case "btPlayAgain":
			SetButtonState(btPlayAgain, "dn", "PLAY AGAIN", 118, false, true);
			this.State = StartPage;
			break;
		case "btBack":
			SetButtonState(btBack, "ov", "BACK", 84, false, true);
			if (this.State == StartPage)
			{
				mcStartpage.gotoAndStop("start");
				InitNavBarButtons(mcStartpage);
				// Continue is offered only once the saved progress is past the first level.
				btContinueSP.visible = playerData.GetCurrentLevel() >= 1;
			}
			else
			{
				HideOffgameHelp();
			}
			break;
		case "btMenu":
			this.State = StartPage;
			break;
		case "btPlayStart":
			SetButtonState(btPlayStart, "dn", "PLAY", 115, true, true);
			// Progress is reset and saved before the load, so the run always starts at level 0.
			// The load is skipped when level 0's scene is already open.
			playerData.Reset();
			playerData.Save();
			if (Application.loadedLevelName == LevelNames[0])
			{
				this.State = IngamePage;
				RacingManager.Instance.SendMessageToVehicles("Unfreeze");
			}
			else
			{
				gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
			}
			break;
		case "btMoreGames":
			SetButtonState(mc, "dn", "MORE GAMES", 150, false, true);
			Application.ExternalEval("window.open('http://www.moregames.example','_blank')");
			break;
		case "btHighscore":

			GameObject.FindGameObjectWithTag("GameManagers").SendMessage("ShowHighscores", new NorronorAPIManager.HighscoreData(0, string.Empty));
			break;
		case "mcNorronorLogo":
		case "mcNorronor":
			// Logo clicks are ignored during a race.
			if (this.State != IngamePage)
			{
				Application.ExternalEval("window.open('http://www.moregames.example','_blank')");
			}
			break;
		}
	}

	/// <summary>
	/// Redraws the hovered button in "ov" with the same label, width and size flags the click and
	/// leave handlers use, so the button keeps its size between states.
	/// </summary>
	public void OnOffgameBtnsEnter (CEvent evt)
	{
		if (!inputEnabled)
			return;
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("ov");
		if (mc.name == "btContinue")
		{
			SetButtonState(btContinue, "ov", "CONTINUE", 110, false, true);
		}
		if (mc.name == "btContinueSP")
		{
			SetButtonState(btContinueSP, "ov", "CONTINUE", 110, false, true);
		}
		if (mc.name == "btMoreGames")
		{
			SetButtonState(btMoreGames, "ov", "MORE GAMES", 150, false, true);
		}
		if (mc.name == "btTryAgain")
		{
			SetButtonState(btTryAgain, "ov", "TRY AGAIN", 105, false, true);
		}
		if (mc.name == "btPlayStart")
		{
			SetButtonState(btPlayStart, "ov", "PLAY", 115, true, true);
		}
		if (mc.name == "btPlayAgain")
		{
			SetButtonState(btPlayAgain, "ov", "PLAY AGAIN", 118, false, true);
		}
		if (mc.name == "btBack")
		{
			// Off the start page, the back button in use is the one on the help overlay, so that
			// one is redrawn instead.
			if (this.State == StartPage)
			{
				SetButtonState(btBack, "ov", "BACK", 84, false, true);
				btBack.getChildByName<MovieClip>("mcPlayArrow").visible = false;
			}
			else
			{
				SetButtonState(btHelpBack, "ov", "BACK", 84, false, true);
				btHelpBack.getChildByName<MovieClip>("mcPlayArrow").visible = false;
			}
		}
	}

	public void OnOffgameBtnsLeave (CEvent evt)
	{
		// While input is locked, the highscore button still returns to "up" on leave, so it does
		// not stay highlighted.
		if (!inputEnabled && (evt.currentTarget as MovieClip).name == "btHighscore") {
			(evt.currentTarget as MovieClip).gotoAndStop("up");
		}
		if (!inputEnabled)
			return;

		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("up");

		if (mc.name == "btContinue")
		{
			SetButtonState(btContinue, "up", "CONTINUE", 110, false, true);
		}
		if (mc.name == "btContinueSP")
		{
			SetButtonState(btContinueSP, "up", "CONTINUE", 110, false, true);
		}
		if (mc.name == "btMoreGames")
		{
			SetButtonState(btMoreGames, "up", "MORE GAMES", 150, false, true);
		}
		if (mc.name == "btTryAgain")
		{
			SetButtonState(btTryAgain, "up", "TRY AGAIN", 105, false, true);
		}
		if (mc.name == "btPlayStart")
		{
			SetButtonState(btPlayStart, "up", "PLAY", 115, true, true);
		}

		if (mc.name == "btPlayAgain")
		{
			SetButtonState(btPlayAgain, "up", "PLAY AGAIN", 118, false, true);
		}

		if (mc.name == "btBack")
		{
			if (this.State == StartPage)
			{
				SetButtonState(btBack, "up", "BACK", 84, false, true);
				btBack.getChildByName<MovieClip>("mcPlayArrow").visible = false;
			}
			else
			{
				SetButtonState(btHelpBack, "up", "BACK", 84, false, true);
				btHelpBack.getChildByName<MovieClip>("mcPlayArrow").visible = false;
			}
		}
	}

	/// <summary>
	/// Switches the button and its three small blocks to a frame without laying them out again.
	/// </summary>
	public void SetSmallButtonChildrenState(MovieClip mc, string stateLabel) {
		mc.gotoAndStop(stateLabel);
		mc.getChildByName<MovieClip>("mcButtonSmallRightUp").gotoAndStop(stateLabel);
		mc.getChildByName<MovieClip>("mcButtonSmallLeftUp").gotoAndStop(stateLabel);
		mc.getChildByName<MovieClip>("mcButtonSmallFillUp").gotoAndStop(stateLabel);
	}

	/*
	 * Loading state
	 */
	private IEnumerator LoadLevel(string name)
	{
		while (!Application.CanStreamedLevelBeLoaded(name))
		{
			float streamPerc = Application.GetStreamProgressForLevel(name);
			mcLoadingBar.gotoAndStop(Mathf.RoundToInt(streamPerc * 80));
			yield return new WaitForEndOfFrame();
		}

		// Sent to the parent before the load starts, while the current scene's objects still
		// exist.
		transform.parent.SendMessage("OnLoadNewLevel");
		AsyncOperation asyncOp = Application.LoadLevelAsync(name);

		while (!asyncOp.isDone)
		{
			mcLoadingBar.gotoAndStop(80 + Mathf.RoundToInt(asyncOp.progress * 20));
			yield return new WaitForEndOfFrame();
		}

		Debug.Log("LOAD LEVEL FINITA");

		yield return new WaitForEndOfFrame();
		GameObject.FindGameObjectWithTag("GameManagers").SendMessage("OnLevelStarted_Managers", startLevelMsg);
		// The message is read before the state change, because leaving Loading sets startLevelMsg
		// to null.
		if (startLevelMsg.goToStartPage)
		{
			this.State = StartPage;
		}
		else
		{
			this.State = IngamePage;
		}
	}

	/// <summary>
	/// HideNavBarButtons acts on the fields that InitOffgame's InitNavBarButtons call just set, so
	/// it must come after InitOffgame.
	/// </summary>
	private void OnLoadingEnter(FSMObject self, float time)
	{
		InitOffgame("loading");

		btBack = mcOffgame.getChildByName<MovieClip>("btBack");

		HideNavBarButtons(mcOffgame);

		btMenu.visible = false;
		btBack.visible = false;

		// update
		TextField tfHelp = mcOffgame.getChildByName<TextField>("tfHelp");
		tfHelp.text = "DRIVE WITH";
		TextField tfInstructions = mcOffgame.getChildByName<TextField>("tfInstructions");
		tfInstructions.text = Instruction_text;

		mcLoadingBar = mcOffgame.getChildByName<MovieClip>("mcLoadBar");
		mcLoadingBar.gotoAndStop(1);

		// Needs startLevelMsg to be set, which StartLevel does before switching into this state.
		StartCoroutine(LoadLevel(LevelNames[startLevelMsg.levelIndex]));
	}

	private void OnLoadingExec(FSMObject self, float time)
	{
	}

	private void OnLoadingExit(FSMObject self, float time)
	{
		// Clears the message so a later load cannot reuse it.
		stage.removeChild(mcOffgame);
		startLevelMsg = null;
	}

	/*
	 * Init Fade
	 */
	private void InitFade()
	{
		MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
		stage = MovieClipOverlayCameraBehaviour.instance.stage;

		Debug.Log("INIT FADE" + stage);

		mcBlackFade = new MovieClip("Flash/Utils.swf:mcBlackFadeClass");
		
		mcBlackFade.x = -1;
		mcBlackFade.y = -1;
		
		mcBlackFade.scaleX = Screen.width / 3.8f;
		mcBlackFade.scaleY = Screen.height / 3.8f;
		
		if (null != stage) {
			stage.addChild(mcBlackFade);
			InitOffgame("loading");
			
			btBack = mcOffgame.getChildByName<MovieClip>("btBack");
			
			HideNavBarButtons(mcOffgame);
			
			btMenu.visible = false;
			btBack.visible = false;
			
			// update
			TextField tfHelp  = mcOffgame.getChildByName<TextField>("tfHelp");
			tfHelp.text = "DRIVE WITH";
			TextField tfInstructions = mcOffgame.getChildByName<TextField>("tfInstructions");
			tfInstructions.text = Instruction_text;
			
			mcLoadingBar = mcOffgame.getChildByName<MovieClip>("mcLoadBar");
			mcLoadingBar.gotoAndStop(100);
		}

		PlayFade("fadein", "fadeout");
	}

	/// <summary>
	/// StopFade is registered on the frame labelled labelToStop, so the clip plays from labelToPlay
	/// until it reaches that frame.
	/// </summary>
	private void PlayFade(string labelToPlay, string labelToStop)
	{
		mcBlackFade.gotoAndStop(labelToPlay);
		mcBlackFade.play();
		mcBlackFade.addFrameScript(labelToStop, StopFade);
	}

	/// <summary>
	/// Stops the clip that reached the stop frame and removes it from the stage.
	/// </summary>
	private void StopFade(CEvent evt)
	{
		MovieClip mcCurrent = evt.currentTarget as MovieClip;
		mcCurrent.stop();
		stage.removeChild(mcCurrent);
	}

	/*
	 * Start state
	 */
	private void OnStartEnter(FSMObject self, float time)
	{
		Debug.Log("startpage enter");
		// MENU on the last race's reward page comes here before the final page's Reset.
		if (LevelsCount == playerData.GetCurrentLevel()) {
			playerData.Reset();
		}

		/*
		 * start page enter
		 */

		mcStartpage = new MovieClip("Flash/jetski.swf:mcStartpageClass");
		mcStartpage.gotoAndStop("start");
		stage.addChild (mcStartpage);

		// initialize
		InitNavBarButtons(mcStartpage);

		btHighscore = mcStartpage.getChildByName<MovieClip>("btHighscore");
		btPlayStart = mcStartpage.getChildByName<MovieClip>("btPlayStart");
		btMoreGames = mcStartpage.getChildByName<MovieClip>("btMoreGames");
		btContinueSP = mcStartpage.getChildByName<MovieClip>("btContinueSP");

		btContinueSP.visible = playerData.GetCurrentLevel() >= 1;

		mcNorronorLogo = mcStartpage.getChildByName<MovieClip>("mcNorronor");
		mcNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);

		SetupOffgameButton(btHighscore, "");
		SetupOffgameButton(btPlayStart, "PLAY");
		SetupOffgameButton(btMoreGames, "MORE GAMES");
		SetupOffgameButton(btContinueSP, "CONTINUE");

		SetButtonState(btMoreGames, "up", "MORE GAMES", 150, false, true);
		SetButtonState(btContinueSP, "up", "CONTINUE", 110, false, true);
		SetButtonState(btPlayStart, "up", "PLAY", 115, true, true);

		// allow input over children's movieclips
		btMoreGames.mouseChildrenEnabled = true;

		transform.root.BroadcastMessage("PlayInterfaceMusic");
		gameObject.transform.root.BroadcastMessage("OnStartPageEnter");

		mcDropsStartpage = mcStartpage.getChildByName<MovieClip>("mcStartPageDropsAnim");
		// The water-drop animation is added to the clip list, so pausing and resuming include it.
		// OnStartExit removes it.
		flyiersList.Add(mcDropsStartpage);
		engineSoundTimer = TimeManager.Instance.MasterSource.TotalTime;
		timeToPlayEngineSound = 0.50f;
	}

	/// <summary>
	/// Each time the interval passes, plays the engine sound and draws the next interval between 1
	/// and 10 seconds (the float Random.Range includes both ends).
	/// </summary>
	private void OnStartExec(FSMObject self, float time)
	{
		float total = TimeManager.Instance.MasterSource.TotalTime;
		if ((total - engineSoundTimer) > timeToPlayEngineSound) {
			engineSoundTimer = TimeManager.Instance.MasterSource.TotalTime;
			timeToPlayEngineSound = Random.Range(1f, 10f);
			soundsManager.SendMessage("PlayOffgameEngine");
		}
	}

	/// <summary>
	/// Seeds the in-game score fields from the saved total before the next state runs.
	/// </summary>
	private void OnStartExit(FSMObject self, float time)
	{
		flyiersList.Remove(mcDropsStartpage);
		stage.removeChild(mcStartpage);
		InitIngameVariables();
	}

	/*
	 * Reward page
	 */
	private void OnRewardEnter(FSMObject self, float time)
	{
		InitOffgame("reward");
		InitOffgameHelp();
		tfCurrentScore = mcOffgame.getChildByName<TextField>("tfCurrentScore");
		tfAverageSpeed = mcOffgame.getChildByName<TextField>("tfAverageSpeed");
		tfAverageSpeedScore = mcOffgame.getChildByName<TextField>("tfAverageSpeedScore");
		tfLevelLabel = mcOffgame.getChildByName<TextField>("tfLevelLabel");
		tfTotalScore = mcOffgame.getChildByName<TextField>("tfTotalScore");
		tfPlacementBonusPlace = mcOffgame.getChildByName<TextField>("tfPlacementBonusPlace");
		tfPlacementBonusScore = mcOffgame.getChildByName<TextField>("tfPlacementBonusScore");

		// set continue
		btContinue = mcOffgame.getChildByName<MovieClip>("btContinue");
		SetupOffgameButton(btContinue, "CONTINUE");
		SetButtonState(btContinue, "up", "CONTINUE", 110, false, true);

		// calculate internal stuff starting from race data

		avgSpeed = (int)((RacingManager.Instance.track.Length * RacingManager.Instance.laps) / (humanVehicleRaceData.RaceTime) * 1.8f);
		tfCurrentScore.text = currentLevelScore.ToString();

		int placementBonus = 0;
		string nth = "th";
		switch (position) {
		case 1:
			placementBonus = 5000;
			nth = "st";
			break;
		case 2:
			placementBonus = 3000;
			nth = "nd";
			break;
		case 3:
			placementBonus = 1000;
			nth = "rd";
			break;
		default:
			placementBonus = 0;
			nth = "th";
			break;
		}

		mcOffgame.getChildByName<TextField>("tfCurrentScoreLabel").text = "CURRENT SCORE";
		mcOffgame.getChildByName<TextField>("tfPlacementBonusLabel").text = "PLACEMENT BONUS";
		mcOffgame.getChildByName<TextField>("tfAverageSpeedLabel").text = "AVERAGE SPEED";
		mcOffgame.getChildByName<TextField>("tfTotalScoreLabel").text = "TOTAL SCORE";

		tfLevelLabel.text = "LEVEL " + (playerData.GetCurrentLevel() + 1);
		tfPlacementBonusPlace.text = position + nth;
		tfPlacementBonusScore.text = "" + placementBonus;
		tfAverageSpeed.text = avgSpeed + " Km/h";
		tfAverageSpeedScore.text = "" + avgSpeed*20;
		// The result equals currentLevelScore + placementBonus + avgSpeed * 20, because the old
		// total cancels out. For example, 12000 + 3000 (2nd place) + 900 (speed 45) gives 15900.
		totalGameScore += placementBonus + (currentLevelScore - totalGameScore) + avgSpeed*20;
		tfTotalScore.text = "" + totalGameScore;
		playerData.SetTotalScore(totalGameScore);

		// Returns true after the last race, which routes Continue to the final page. The save runs
		// after the advance, so the stored level is the next one.
		lastReward = playerData.NextLevel();
		playerData.Save();

		transform.root.BroadcastMessage("PlayInterfaceMusic");
	}

	/// <summary>
	/// Space acts like the Continue button, but it is not gated by inputEnabled.
	/// </summary>
	private void OnRewardExec(FSMObject self, float time)
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (lastReward)
			{
				this.State = FinalRewardPage;
			}
			else {
				gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
			}
		}
	}

	private void OnRewardExit(FSMObject self, float time)
	{
		stage.removeChild(mcOffgame);
		stage.removeChild(mcOffgameHelp);
		mcOffgame = null;
		mcOffgameHelp = null;
	}

	/*
	 * negative reward
	 */
	private void OnNegRewardEnter(FSMObject self, float time)
	{
		InitOffgame("rewardneg");
		InitOffgameHelp();
		
		mcOffgame.getChildByName<TextField>("tfLoseMessage").text = "YOU LOST";
		
    	/*
        * you did not finish in 1st, 2nd or 3rd place, so you cannot continue - try again message
        */
		mcOffgame.getChildByName<TextField>("tfInstructions").text = Instruction_text;
		mcOffgame.getChildByName<TextField>("tfTotalScoreLabel").text = "TOTAL SCORE";
		tfTotalScore = mcOffgame.getChildByName<TextField>("tfTotalScore");
		btTryAgain = mcOffgame.getChildByName<MovieClip>("btTryAgain");

		tfTotalScore.text = currentLevelScore.ToString();
		SetupOffgameButton(btTryAgain, "TRY AGAIN");

		SetButtonState(btTryAgain, "up", "TRY AGAIN", 105, false, true);

		this.transform.root.BroadcastMessage("PlayInterfaceMusic");

		btTryAgain.visible = false;
		btMenu.visible = false;

		/*
		 * savehighscore
		 */

		GameObject.FindGameObjectWithTag("GameManagers").SendMessage("SaveHighscore", currentLevelScore);
	}

	private void OnNegRewardExec(FSMObject self, float time)
	{
	}

	private void OnNegRewardExit(FSMObject self, float time)
	{
		
		stage.removeChild(mcOffgame);
		stage.removeChild(mcOffgameHelp);

		// Cleared on exit. The next race sets it again through InitIngameVariables in
		// OnIngameEnter.
		currentLevelScore = 0;
		mcOffgameHelp = null;
		mcOffgame = null;
	}

	/// <summary>
	/// Shows the saved total and sends it to the highscore handler, then resets and saves progress,
	/// so the next session starts at level 0. Play Again and Menu stay hidden until
	/// ShowContinueButtons.
	/// </summary>
	private void OnFinalRewardEnter(FSMObject self, float time)
	{
		InitOffgame("rewardfinal");
		InitOffgameHelp();

		mcOffgame.getChildByName<TextField>("tfWinMessage").text = "NICE JOB! ALL RACES COMPLETED!";

		mcOffgame.getChildByName<TextField>("tfTotalScoreLabel").text = "TOTAL SCORE";
		tfTotalScore = mcOffgame.getChildByName<TextField>("tfTotalScore");
		btPlayAgain = mcOffgame.getChildByName<MovieClip>("btPlayAgain");

		tfTotalScore.text = playerData.GetTotalScore().ToString();
		SetupOffgameButton(btPlayAgain, "PLAY AGAIN");

		SetButtonState(btPlayAgain, "up", "PLAY AGAIN", 118, false, true);

		transform.root.BroadcastMessage("PlayEndGame");

		btPlayAgain.visible = false;
		btMenu.visible = false;

		/*
		 * savehighscore
		 */

		GameObject.FindGameObjectWithTag("GameManagers").SendMessage("SaveHighscore", playerData.GetTotalScore());

		playerData.Reset();
		playerData.Save();

	}

	private void OnFinalRewardExec(FSMObject self, float time)
	{
	}
    private void OnFinalRewardExit(FSMObject self, float time)
	{
		stage.removeChild(mcOffgame);
		stage.removeChild(mcOffgameHelp);
		mcOffgameHelp = null;
		mcOffgame = null;
	}

	/// <summary>
	/// Rebinds the shared sound and help fields to the given page's buttons, so handlers always act
	/// on the page built most recently. Only the button that matches the current sound setting is
	/// shown.
	/// </summary>
	public void InitNavBarButtons(MovieClip mc)
	{
		btSoundOff = mc.getChildByName<MovieClip>("btSoundOff");
		btSoundOn = mc.getChildByName<MovieClip>("btSoundOn");
		btHelp = mc.getChildByName<MovieClip>("btHelp");

		SetupButton(btHelp);
		SetupButton(btSoundOff);
		SetupButton(btSoundOn);

		btSoundOn.visible = SoundsManager.Instance.SoundsActive;
		btSoundOff.visible = !SoundsManager.Instance.SoundsActive;
	}

	/// <summary>
	/// Hides whichever buttons the last InitNavBarButtons call bound.
	/// </summary>
	public void HideNavBarButtons(MovieClip mc)
	{
		btHelp.visible = btSoundOn.visible = btSoundOff.visible = false;
	}

	/// <summary>
	/// Needs mcIngame to be built first. The popup starts hidden until ShowPopup.
	/// </summary>
	public void InitIngamePopup()
	{
		mcPopupIngame = mcIngame.getChildByName<MovieClip>("mcPopupIngame");
		btYes = mcPopupIngame.getChildByName<MovieClip>("btYes");
		btNo = mcPopupIngame.getChildByName<MovieClip>("btNo");
		btPlayPopup = mcPopupIngame.getChildByName<MovieClip>("btPlayPopup");
		SetupButton(btYes);
		SetupButton(btNo);
		SetupButton(btPlayPopup);

		mcPopupIngame.visible = false;
	}

	/// <summary>
	/// Only a popup that is new to the stack is pushed and pauses the master time source. Showing
	/// it again just redraws it. "paused" and "quit" set the play button's visibility, and "help"
	/// leaves it as it was.
	/// </summary>
	protected void ShowPopup(string name, bool firstTime)
	{
		if (firstTime) {
			popups.AddLast(name);
			TimeManager.Instance.MasterSource.Pause();
		}
		mcPopupIngame.gotoAndStop(name);
		mcPopupIngame.visible = true;
		switch (name)
		{
		case "paused":
			btPlayPopup.visible = true;
			mcPopupIngame.getChildByName<TextField>("tfPopup").text = "RACE PAUSED";
			break;
		case "quit":
			btPlayPopup.visible = false;
			mcPopupIngame.getChildByName<TextField>("tfPopup").text = "QUIT THE RACE?";
			break;
		case "help":
			mcPopupIngame.getChildByName<TextField>("tfPopup").text = "DRIVE WITH";
			mcPopupIngame.getChildByName<TextField>("tfInstructions").text = Instruction_text;
			break;
		}
	}

	/// <summary>
	/// A popup that is already open is moved to the top without pausing again. For example, with
	/// [paused, help] open, showing "paused" gives [help, paused].
	/// </summary>
	public void ShowPopup(string name)
	{
		LinkedListNode<string> node = popups.Find(name);
		if (null != node) {
			popups.Remove(node);
			popups.AddLast(node);
			ShowPopup(name, false);
		} else {
			ShowPopup(name, true);
		}
	}

	/// <summary>
	/// Pops and hides the top popup, resumes the time source once, and redraws the new top without
	/// pausing again. It returns null on an empty stack, which is what ends the loops that close
	/// every popup.
	/// </summary>
	public string RemovePopup()
	{
		if (popups.Count == 0) {
			return null;
		}
		string popup = popups.Last.Value;
		popups.RemoveLast();

		// hide current popup
		mcPopupIngame.visible = false;

		switch(popup)
		{
		case "paused":
			btPlayPopup.visible = false;
			break;
		}

		TimeManager.Instance.MasterSource.Resume();

		// show the previous popup
		if (popups.Count > 0)
		{
			ShowPopup(popups.Last.Value, false);
		}

		return popup;
	}

	/// <summary>
	/// Needs mcIngame to be built first. The needle starts on frame 1.
	/// </summary>
	public void InitSpeedometer()
	{
		mcSpeedometer = mcIngame.getChildByName<MovieClip>("mcSpeedometer");
		mcNeedle = mcSpeedometer.getChildByName<MovieClip>("mcNeedle");
		tfSpeed1 = mcSpeedometer.getChildByName<TextField>("tfSpeed1");
		tfSpeed2 = mcSpeedometer.getChildByName<TextField>("tfSpeed2");

		mcNeedle.gotoAndStop(1);

		
	}

	/// <summary>
	/// Both scores start from the saved total. A position of -1 means no position has been reported
	/// yet.
	/// </summary>
	public void InitIngameVariables() {
		totalGameScore = playerData.GetTotalScore();
		currentLevelScore = totalGameScore;
		position = -1;
	}

	/// <summary>
	/// Wires in-game style handlers, which only switch frames, unlike the offgame ones that lay
	/// stretched buttons out again.
	/// </summary>
	public void SetupButton(MovieClip mc)
	{
		mc.gotoAndStop("up");
		mc.addEventListener(MouseEvent.MOUSE_DOWN, OnBtnsClick);
		mc.addEventListener(MouseEvent.MOUSE_ENTER, OnBtnsEnter);
		mc.addEventListener(MouseEvent.MOUSE_LEAVE, OnBtnsLeave);
	}

	/// <summary>
	/// Places 1 to 3 get their own text, and any other place reads "NOT QUALIFIED". The clip goes
	/// in at child index 0 and removes itself from the list at its "end" frame.
	/// </summary>
	public void CreateEndRaceFlyier(int pos) {
		string txt;
		switch (pos)
		{
		case 1:
			txt = "YOU'RE 1st!";
			break;
		case 2:
			txt = "2nd PLACE";
			break;
		case 3:
			txt = "3rd PLACE";
			break;
		default:
			txt = "NOT QUALIFIED";
			break;
		}
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzClass");
		stage.addChildAt(flyier, 0);
		flyier.x = 340;
		flyier.y = 247;
		flyier.gotoAndPlay(1);
		flyier.getChildByName<MovieClip>("mcSvolazzSprite").getChildByName<TextField>("tfLabel").text = txt;

		// add flyier to the list
		flyiersList.Add(flyier);

		// set the end frame for the ready go flyier
		flyier.addFrameScript("end", StopReadyGo);
	}

	public void CreateFinalLapFlyier(string txt) {
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzClass");
		stage.addChildAt(flyier, 0);
		flyier.x = 340;
		flyier.y = 220;
		flyier.gotoAndPlay(1);
		flyier.getChildByName<MovieClip>("mcSvolazzSprite").getChildByName<TextField>("tfLabel").text = txt;
		flyiersList.Add(flyier);
		flyier.addFrameScript("end", StopReadyGo);
	}

	/*
	 * LOG
	 */

	public void CreateLogFlyier(string txt) {
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzClass");
		stage.addChildAt(flyier, 0);
		flyier.x = 340;
		flyier.y = 300;
		flyier.gotoAndPlay(1);
		flyier.getChildByName<MovieClip>("mcSvolazzSprite").getChildByName<TextField>("tfLabel").text = txt;

		// add flyier to the list
		flyiersList.Add(flyier);

		// set the end frame for the ready go flyier
		flyier.addFrameScript("end", StopReadyGo);
	}

	/*
	 * FLYIER
	 */
	public void CreateFlyier(string txt)
	{
		// Points clip. Its end-frame handler is StopFlyier, which adds the 200-point award.
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzPointsClass");
		stage.addChildAt(flyier, 0);
		flyier.x = 353;
		flyier.y = 224;
		flyier.gotoAndPlay(1);
		flyier.getChildByName<MovieClip>("mcSvolazzPointsSprite").getChildByName<TextField>("tfLabel").text = txt;

		// add flyier to the list
		flyiersList.Add(flyier);

		// set the end frame for the ready go flyier
		flyier.addFrameScript("end", StopFlyier);
	}

	/// <summary>
	/// The fixed name lets StopWrongWayFlyier find the clip again. Both coordinates come from the
	/// screen width: half of it for x and a quarter of it for y.
	/// </summary>
	private void CreateWrongWayFlyier() {
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzWrongwayClass");
		flyier.name = "wrongWayFlyier";
		flyier.x = Screen.width * 0.5f;
		flyier.y =  Screen.width * 0.25f;
		// add flyier to the list
		flyiersList.Add(flyier);
		stage.addChildAt(flyier, 0);
	}

	/// <summary>
	/// Looks the clip up by name each time. It relies on wrongWayActive so that exactly one such
	/// clip exists when this runs.
	/// </summary>
	private void StopWrongWayFlyier() {
		MovieClip flyier = stage.getChildByName<MovieClip>("wrongWayFlyier");
		flyier.visible = false;
		flyiersList.Remove(stage.getChildByName<MovieClip>("wrongWayFlyier"));
		stage.removeChild(stage.getChildByName<MovieClip>("wrongWayFlyier"));
	}

	/// <summary>
	/// Runs at the points clip's "end" frame. It adds 200 to the score, updates the HUD, hides the
	/// clip and drops it from the list.
	/// </summary>
	public void StopFlyier(CEvent evt) {
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("end");
		mc.visible = false;
		currentLevelScore += 200;
		tfScore.text = currentLevelScore.ToString();
		flyiersList.Remove(mc);
	}

	/// <summary>
	/// Shows "READY?", reveals the HUD that OnIngameEnter hid, and tells every vehicle to show its
	/// marker.
	/// </summary>
	public void OnReady()
	{
		transform.root.BroadcastMessage("PlayReady");
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzSpeedClass");
		stage.addChildAt(flyier, 0);
		flyier.x = 340;
		flyier.y = 200;
		flyier.gotoAndPlay(1);
		flyier.getChildByName<MovieClip>("mcSvolazzSprite").getChildByName<TextField>("tfLabel").text = "READY?";

		// add flyier to the list
		flyiersList.Add(flyier);

		// set the end frame for the ready go flyier
		flyier.addFrameScript("end", StopReadyGo);

		SetIngameInterfaceVisibility(true);

		// SET INGAME INTERFACE PARAMETERS
		RacingManager.Instance.SendMessageToVehicles("ShowMarkers");
	}

	public void OnGo()
	{
		transform.root.BroadcastMessage("PlayGo");
		MovieClip flyier = new MovieClip("Flash/jetski.swf:mcSvolazzSpeedClass");
		stage.addChildAt(flyier, 0);
		flyier.x = 340;
		flyier.y = 200;
		flyier.gotoAndPlay(1);
		flyier.getChildByName<MovieClip>("mcSvolazzSprite").getChildByName<TextField>("tfLabel").text = "GO!";
		

		// add flyier to the list
		flyiersList.Add(flyier);

		// set the end frame for the ready go flyier
		flyier.addFrameScript("end", StopGoFlyier);
	}

	/// <summary>
	/// Shared end-frame handler: it holds the clip on "end", hides it and drops it from the list.
	/// </summary>
	public void StopReadyGo(CEvent evt)
	{
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("end");
		mc.visible = false;
		flyiersList.Remove(mc);
	}

	/// <summary>
	/// Starts the tutorial timer at GO. OnIngameExec hides the start help once 5 master-clock units
	/// have passed.
	/// </summary>
	public void StopGoFlyier(CEvent evt) {
		MovieClip go = evt.currentTarget as MovieClip;
		go.gotoAndStop("end");
		go.visible = false;
		flyiersList.Remove(go);
		tutorialFlyierTimer = TimeManager.Instance.MasterSource.TotalTime;
		tutorialFlyierTimeToView = 5;
	}

	public void CreateDrops(int minRange, int maxRange)
	{
		// The integer Random.Range excludes maxRange, so the count is minRange to maxRange-1. The
		// drop sprite's frame below is likewise 1 or 2.
		int nrDrops = Random.Range(minRange, maxRange);

		for (int i = 0; i < nrDrops; i++)
		{
			MovieClip drop = new MovieClip("Flash/jetski.swf:mcDropClass");
			drop.getChildByName<MovieClip>("mcDropSprite").gotoAndStop(Random.Range(1, 3));
			drop.x = Random.Range(10, Screen.width - 10);
			drop.y = Random.Range(10, Screen.height - 10);
			// Drops right of the screen's centre tilt by -speed and those on the left by +speed.
			// Each one removes itself at frame 80.
			drop.rotation = drop.x > Screen.width*0.5f? -speed: speed;
			drop.addFrameScript(80, StopDrop);
			flyiersList.Add(drop);
			stage.addChild(drop);
		}
	}

	/// <summary>
	/// Holds the drop on its last frame, then removes it from the list and the stage.
	/// </summary>
	public void StopDrop(CEvent evt)
	{
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop(80);
		flyiersList.Remove(mc);
		stage.removeChild(mc);
	}

	/// <summary>
	/// The start help is toggled only on the first saved level. On other levels it keeps whatever
	/// OnIngameEnter set.
	/// </summary>
	public void SetIngameInterfaceVisibility(bool visible = true) {
		mcSpeedometer.visible = visible;
		mcMaps.visible = visible;
		tfBestLapLabel.visible = visible;
		tfBestLapTime.visible = visible;
		tfScoreLabel.visible = visible;
		tfScore.visible = visible;
		tfPos.visible = visible;
		tfPosLabel.visible = visible;
		tfTimeLabel.visible = visible;
		tfTime.visible = visible;
		tfLapLabel.visible = visible;
		tfLap.visible = visible;
		tfScore.visible = visible;
		tfPos.visible = visible;
		tfPosLabel.visible = visible;
		tfTime.visible = visible;
		tfLap.visible = visible;
		tfBestLapLabel.visible = visible;
		tfBestLapTime.visible = visible;
		if (playerData.GetCurrentLevel() == 0) {
			mcHelpStart.visible = visible;
		}
	}

	/// <summary>
	/// Formats the current level's best lap with the same helper the race timer uses.
	/// </summary>
	public void SetBestLapText()
	{
		tfBestLapTime.text = StringUtils.MillisecondsToTime (playerData.GetCurrentBestLap(), true);
	}

	/// <summary>
	/// OnIngameEnter starts the map's first child on frame 1, and this moves it to frame 2.
	/// </summary>
	private void SetMapFrame()
	{
		Debug.Log("set map frame");
		mcMaps.getChildAt<MovieClip>(0).gotoAndStop(2);
	}

	private void PauseFlyiers()
	{
		if (flyiersList.Count > 0)
		{
			foreach (MovieClip flyier in flyiersList)
			{
				flyier.stop();
			}
		}
	}

	private void UnpauseFlyiers()
	{
		if (flyiersList.Count > 0)
		{
			foreach (MovieClip flyier in flyiersList)
			{
				flyier.play();
			}
		}
	}

	/*
	 * Ingame State
	 */
	private void OnIngameEnter(FSMObject self, float time)
	{
		Debug.Log("<<<<<<<<<< INGAME PAGE >>>>>>>>>>");

		humanVehicleRaceData = GameObject.Find("Player").GetComponent<VehicleRaceData>();
		humanVehiclePhysics = GameObject.Find("Player").GetComponent<VehiclePhysicsSimple>();
		humanTrackData = GameObject.FindGameObjectWithTag("Player").GetComponent<VehicleTrackData>();
		flyiersList = new List<MovieClip>();

		mcIngame = new MovieClip("Flash/jetski.swf:mcIngameClass");

		mcNorronorLogo = mcIngame.getChildByName<MovieClip>("mcNorronorLogo");
		mcNorronorLogo.addEventListener(MouseEvent.CLICK, OnOffgameBtnsClick);

		mcHelpStart = mcIngame.getChildByName<MovieClip>("mcHelpStart");
		mcHelpStart.visible = playerData.GetCurrentLevel() == 0;

		InitNavBarButtons(mcIngame);
		InitIngamePopup();
		InitSpeedometer();

		stage.addChild(mcIngame);

		// init ingame buttons
		btPlay = mcIngame.getChildByName<MovieClip>("btPlay");
		btPause = mcIngame.getChildByName<MovieClip>("btPause");
		btQuit = mcIngame.getChildByName<MovieClip>("btQuit");
		SetupButton(btPlay);
		SetupButton(btPause);
		SetupButton(btQuit);
		btPlay.visible = false;

		// load map
		mcMaps = mcIngame.getChildByName<MovieClip>("mcMaps");
		// Moves the maps to child index 0 of their parent, so the other HUD children stay above
		// them.
		mcMaps.parent.setChildIndex(mcMaps, 0);
		// Needs the loaded scene to be in LevelNames. Otherwise CurrentLevel is -1 and the lookup
		// throws.
		mcMaps.gotoAndStop(LevelIndices[CurrentLevel]);
		mcMaps.getChildAt<MovieClip>(0).gotoAndStop(1);

		// set player data
		lap = 0;
		position = -1;
		wrongWayActive = false;
		posApex = "";
		rTime = 0;
		needleRotation = 0;

		totalLaps = RacingManager.Instance.laps;
		InitIngameVariables();

		mcPosition = mcIngame.getChildByName<MovieClip>("mcPosition");
		mcPosition.gotoAndStop("th");
		tfBestLapLabel = mcIngame.getChildByName<TextField>("tfBestLap");
		tfBestLapTime = mcIngame.getChildByName<TextField>("tfBestLapTime");
		tfScoreLabel = mcIngame.getChildByName<TextField>("tfScoreLabel");
		tfScore = mcIngame.getChildByName<TextField>("tfScore");
		tfPos = mcPosition.getChildByName<TextField>("tfPos");
		tfPosLabel = mcPosition.getChildByName<TextField>("tfPosLabel");
		tfTimeLabel = mcIngame.getChildByName<TextField>("tfTimeLabel");
		tfTime = mcIngame.getChildByName<TextField>("tfTime");
		tfLapLabel = mcIngame.getChildByName<TextField>("tfLapLabel");
		tfLap = mcIngame.getChildByName<TextField>("tfLap");

		tfScore.text = "" + (totalGameScore);
		tfTime.text = "00:00:00";
		tfLap.text = "1/" + totalLaps;
		tfBestLapLabel.text = "BEST LAP";

		// A stored best lap of 0 means none is recorded yet, so dashes are shown.
		if (playerData.GetCurrentBestLap() > 0) {
			tfBestLapTime.text = StringUtils.MillisecondsToTime (playerData.GetCurrentBestLap(), true);
		} else {
			tfBestLapTime.text = "--:--:--";
		}

		tfPos.text = "8";
		tfPosLabel.text = "th";

		SetIngameInterfaceVisibility(false);

		LevelRoot.Instance.BroadcastMessage("StartInitialSequence");

		transform.root.BroadcastMessage("PlayIngameMusic");
	}

	/// <summary>
	/// Each frame it ends the tutorial timer, updates the race time, eases the speed readout, sets
	/// the needle, handles the P key, and starts or clears the wrong-way warning.
	/// </summary>
	private void OnIngameExec(FSMObject self, float time)
	{
		// tutorial flyier
		if (tutorialFlyierTimeToView > 0) {
			float total = TimeManager.Instance.MasterSource.TotalTime;
			if (total - tutorialFlyierTimer >= tutorialFlyierTimeToView) {
				tutorialFlyierTimer = -1;
				tutorialFlyierTimeToView = -1;
				mcHelpStart.visible = false;
			}
		}
		float raceTime = humanVehicleRaceData.RaceTime;

		tfTime.text = StringUtils.MillisecondsToTime (raceTime, true);

		Vector3 velocity = humanVehiclePhysics.Velocity;
		velocity.y = 0;

		float dT = TimeManager.Instance.MasterSource.DeltaTime;
		float mps = DALTETECMath.Floor(velocity.magnitude);
		float nextSpeed = (mps * VehicleUtils.ToKmh)*0.5f;
		// Eases toward the target by eight times the frame delta, then truncates. For example, 40
		// toward 60 with a delta of 0.02 gives 40 + 20 * 0.16 = 43.2, which becomes 43.
		speed = (int)(speed + (nextSpeed - speed) * dT * 8);

		if (speed != hudSpeed)
		{
			string nextTf = speed.ToString();
			// Two digit fields: tfSpeed2 takes the first character and tfSpeed1 the second. For
			// example, "43" shows 4 and 3, and "7" shows 7 and 0.
			tfSpeed1.text = nextTf.Length > 1 ? nextTf.Substring(1, 1): "0";
			tfSpeed2.text = nextTf.Length > 0 ? nextTf.Substring(0, 1): "0";
			hudSpeed = speed;
		}

		// The needle follows the unsmoothed target. For example, a target of 50 turns it 80
		// degrees.
		float nextRotation = nextSpeed * 1.6f;
		if (needleRotation != nextRotation)
		{
			needleRotation = nextRotation;
			mcNeedle.rotation = nextRotation;
		}

		// handle pause for pc
		if (Input.GetKeyDown(KeyCode.P))
		{
			// When paused, P closes every popup and unfreezes the vehicles. Otherwise it opens the
			// pause popup.
			if (TimeManager.Instance.MasterSource.IsPaused)
			{
				while (RemovePopup() != null);
				RacingManager.Instance.SendMessageToVehicles("Unfreeze");
			}
			else
			{
				ShowPopup("paused");
			}
		}

		Vector3 heading = humanTrackData.TokenTangent;
		float nextDot = Vector3.Dot(heading, humanTrackData.gameObject.transform.forward);
		// The warning starts when the dot product drops below -0.1 and clears only once it is
		// above 0. Values between those two keep the current state, which stops flicker.
		if (!wrongWayActive && nextDot < -0.1) {
			wrongWayActive = true;
			CreateWrongWayFlyier();
		}

		if (nextDot > 0 && wrongWayActive) {
			wrongWayActive = false;
			StopWrongWayFlyier();
		}

	}

	/// <summary>
	/// Hides the markers, removes every listed clip from the stage, clears the list, removes the
	/// HUD and stops the tutorial timer.
	/// </summary>
	private void OnIngameExit(FSMObject self, float time)
	{
		RacingManager.Instance.SendMessageToVehicles("HideMarkers");
		// remove flyier
		if (flyiersList.Count > 0)
		{
			foreach (MovieClip flyier in flyiersList)
			{
				flyier.visible = false;
				stage.removeChild(flyier);
			}
		}
		flyiersList.Clear();
		stage.removeChild(mcIngame);
		tutorialFlyierTimeToView = -1;
		tutorialFlyierTimer = -1;
	}

	/// <summary>
	/// Plays the click sound, then dispatches on the clip's name. Sound on and off switch effects
	/// and music together.
	/// </summary>
	private void OnBtnsClick (CEvent evt)
	{
		if (!inputEnabled)
			return;

		transform.root.BroadcastMessage("PlayClick");
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("dn");
		switch (mc.name)
		{
		case "btSoundOff":
			btSoundOff.visible = false;
			btSoundOn.visible = true;
			SoundsManager.Instance.SoundsActive = true;
			SoundsManager.Instance.MusicActive = true;
			break;
		case "btSoundOn":
			btSoundOff.visible = true;
			btSoundOn.visible = false;
			SoundsManager.Instance.SoundsActive = false;
			SoundsManager.Instance.MusicActive = false;
			break;
		case "btHelp":
			// Help depends on the state. The start page switches to its help frame and wires a
			// back button, the race opens the help popup, and the reward pages show the help
			// overlay.
			if (this.State == StartPage)
			{
				mcStartpage.gotoAndStop("help");
				TextField tfHelp  = mcStartpage.getChildByName<TextField>("tfHelp");
				tfHelp.text = "DRIVE WITH";
				TextField tfInstructions = mcStartpage.getChildByName<TextField>("tfInstructions");
				tfInstructions.text = Instruction_text;

				btBack = mcStartpage.getChildByName<MovieClip>("btBack");
				SetupOffgameButton(btBack, "BACK");
				SetButtonState(btBack, "up", "BACK", 84, false, true);
				btBack.getChildByName<MovieClip>("mcPlayArrow").visible = false;
			}
			else if (this.State == IngamePage)
			{
				ShowPopup("help");
			}
			else
			{
				ShowOffgameHelp();
			}
			break;
		// Confirming quit closes every popup, which resumes time, and then returns to the start
		// page.
		case "btYes":
			while (RemovePopup() != null);
			this.State = StartPage;
			break;
		case "btNo":
			RemovePopup();
			break;
		// Both of these close only the top popup, leaving any popup beneath it on screen.
		case "btPlayPopup":
			RemovePopup();
			break;
		case "btPlay":
			while (RemovePopup() != null);
			RacingManager.Instance.SendMessageToVehicles("Unfreeze");
			break;
		case "btPause":
			ShowPopup("paused");
			break;
		case "btQuit":
			ShowPopup("quit");
			break;
		}
	}

	private void OnBtnsEnter (CEvent evt)
	{
		if (!inputEnabled)
			return;
		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("ov");
	}

	private void OnBtnsLeave (CEvent evt)
	{
		if (!inputEnabled)
			return;

		MovieClip mc = evt.currentTarget as MovieClip;
		mc.gotoAndStop("up");
	}

	/*
		* offgame help
		*/
	private void InitOffgameHelp()
	{
		mcOffgameHelp = new MovieClip("Flash/jetski.swf:mcOffgameClass");
		mcOffgameHelp.gotoAndStop("help");

		btHelpSoundOff = mcOffgameHelp.getChildByName<MovieClip>("btSoundOff");
		btHelpSoundOn = mcOffgameHelp.getChildByName<MovieClip>("btSoundOn");
		btHelpMenu = mcOffgameHelp.getChildByName<MovieClip>("btMenu");
		btHelpHelp = mcOffgameHelp.getChildByName<MovieClip>("btHelp");

		SetupOffgameButton(btHelpMenu);
		SetupButton(btHelpSoundOff);
		SetupButton(btHelpSoundOn);

		btHelpSoundOn.visible = SoundsManager.Instance.SoundsActive;
		btHelpSoundOff.visible = !SoundsManager.Instance.SoundsActive;

		TextField tfHelp  = mcOffgameHelp.getChildByName<TextField>("tfHelp");
		tfHelp.text = "DRIVE WITH";
		TextField tfInstructions = mcOffgameHelp.getChildByName<TextField>("tfInstructions");
		tfInstructions.text = Instruction_text;

		btHelpBack = mcOffgameHelp.getChildByName<MovieClip>("btBack");
		SetupOffgameButton(btHelpBack, "BACK");
		SetButtonState(btHelpBack, "up", "BACK", 84, false, true);
		btHelpBack.getChildByName<MovieClip>("mcPlayArrow").visible = false;

		btHelpHelp.visible = false;

		mcOffgameHelp.visible = false;

		stage.addChild(mcOffgameHelp);
	}

	/// <summary>
	/// Swaps which of the two offgame clips is visible. It needs both, so it works only on the
	/// reward pages that built the overlay.
	/// </summary>
	private void ShowOffgameHelp()
	{
		mcOffgameHelp.visible = true;
		mcOffgame.visible = false;
	}

	private void HideOffgameHelp()
	{
		mcOffgameHelp.visible = false;
		mcOffgame.visible = true;
	}

	/*
		* continue buttons (in reward pages) showing functions
		*/
	public void ShowContinueButtons()
	{
		if (this.State == StartPage)
		{
			return;
		}
		btMenu.visible = true;

		if (this.State == FinalRewardPage)
		{
			btPlayAgain.visible = true;
		}
		else if (this.State == NegRewardPage)
		{
			btTryAgain.visible = true;
		}
	}

	/*
		* input handling functions
		*/
	public void LockInput()
	{
		Debug.Log("####### - LOCKING INPUT");
		inputEnabled = false;
	}

	public void UnlockInput()
	{
		Debug.Log("####### - ENABLING INPUT");
		inputEnabled = true;
	}
}
