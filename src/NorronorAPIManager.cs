using UnityEngine;
using com.norronor;

/// <summary>
/// The game's side of the portal page: highscore requests lock the interface and go to the page
/// through the FlashSwitcher sequence. The page answers by calling the Interface object's
/// UnlockInput and, after a save, ShowContinueButtons.
/// </summary>
public class NorronorAPIManager : MonoBehaviour
{
	public class HighscoreData
	{
		public int score;
		public string name;

		public HighscoreData(int _score, string _name)
		{
			score = _score;
			name = _name;
		}
	}

	protected FlashSwitcher flashSwitcher;
	protected bool updateSwitcher = false;

	void Awake()
	{
		flashSwitcher = new FlashSwitcher();
		// Pool -1 (set when the sequence is back at ready) stops the updates.
		flashSwitcher.UpdatePoolChanged += delegate (object sender, UpdateEventArgs args) {
			updateSwitcher = args.RequestedUpdatePool >= 0;
		};
	}

	void Update()
	{
		if (updateSwitcher)
		{
			flashSwitcher.StateMachine.Update();
		}
	}

	void ShowHighscores(HighscoreData data)
	{
		RequestPage("showHighscores", data.score);
	}

	void SaveHighscore(int score)
	{
		RequestPage("saveHighscore", score);
	}

	private void RequestPage(string functionName, int score)
	{
		GameObject.FindGameObjectWithTag("Interface").GetComponent<JetSkiInterface>().LockInput();
		flashSwitcher.RequestFunction(new CallArgs(functionName, score.ToString()));
	}
}
