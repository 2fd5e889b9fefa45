// Stand-in for the racing framework: TrackMap (world to map pixels), TrackMapMarker and BranchTrigger.
using UnityEngine;

// Map pixel = ((x - originX) * scale, (originZ - z) * scale): (originX, originZ) is the world point at the
// map's top-left corner, and world +z is up on the map.
public class TrackMap : MonoBehaviour
{
	public float scale = 0.5f;
	public float originX;
	public float originZ;

	internal Tuple<int, int> ToMap(Vector3 p)
	{
		return new Tuple<int, int>(Mathf.RoundToInt((p.x - originX) * scale), Mathf.RoundToInt((originZ - p.z) * scale));
	}
}

// On a vehicle: sends OnMapPosChanged(Tuple<int,int>) on InitMapPosition and whenever its map pixel changes.
public class TrackMapMarker : MonoBehaviour
{
	public TrackMap map;

	Tuple<int, int> last;

	void InitMapPosition()
	{
		last = null;
		Update();
	}

	void Update()
	{
		if (map == null)
		{
			return;
		}
		Tuple<int, int> pos = map.ToMap(transform.position);
		if (last == null || pos.First != last.First || pos.Second != last.Second)
		{
			last = pos;
			gameObject.SendMessage("OnMapPosChanged", pos, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// A trigger on the track where racers may change branch: tells solid colliders they entered or left it.
public class BranchTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (!other.isTrigger)
		{
			other.gameObject.SendMessage("OnBranchTriggerEnter", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (!other.isTrigger)
		{
			other.gameObject.SendMessage("OnBranchTriggerExit", SendMessageOptions.DontRequireReceiver);
		}
	}
}
