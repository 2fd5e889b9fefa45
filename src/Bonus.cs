using UnityEngine;

/// <summary>
/// Pickup on the track: the player's craft takes it, the game manager turns it into points or a
/// turbo, and it stays hidden until the race is reset.
/// </summary>
public class Bonus : MonoBehaviour
{
	public enum BonusType
	{
		Money,
		Turbo
	}

	public BonusType type;

	void OnTriggerEnter(Collider other)
	{
		// Only the player's solid collider takes it; sensors and computer riders pass through.
		if (other.isTrigger || other.gameObject.tag != "Player")
		{
			return;
		}
		SetTaken(true);
		GameObject.FindGameObjectWithTag("GameManagers").SendMessage("OnBonusTaken", type);
	}

	private void ResetRace()
	{
		SetTaken(false);
	}

	private void SetTaken(bool taken)
	{
		GetComponent<Collider>().enabled = !taken;
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			r.enabled = !taken;
		}
	}
}
