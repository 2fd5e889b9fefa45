/*
 * Positions the camera at fence-relative offsets for two start-camera states, driven by Enter,
 * Exec and Exit callbacks that receive a time. A shake vector is regenerated and smoothed each
 * Exec. StartInitialSequence blends to state two over 0.5 s with a 5 s shake.
 */
using UnityEngine;

public class StartCamera : MonoBehaviour {
	
	public Vector3 sourceOffset;
	public Vector3 targetOffset;
	
	public Vector3 sourceOffsetTwo;
	public Vector3 targetOffsetTwo;
	
	
	protected GameObject fence;
	
	protected JetSkiCameraManager cameraManager;
	
	protected bool noiseProgressive = false;
	protected Vector3 noise = new Vector3();
	protected float noiseTimer = -1;
	protected float noiseIntensity = 1f;
	protected float noiseDuration = 1f;
	
	void Awake(){
	
		fence = GameObject.FindGameObjectWithTag("Fence");
		cameraManager = gameObject.GetComponent<JetSkiCameraManager>();
	}
	
	public void StartNoise(float now, float duration, float intensity, bool progressive){
		// While a shake runs, a weaker request is ignored. Running until 10 at intensity 4, a
		// request of 1.9 at t=8 is dropped, but 5 replaces it.
		if(now - noiseTimer < 0f && intensity < noiseIntensity){
			return;
		}
		
		noiseTimer = now + duration;
		noiseIntensity = intensity;
		noiseProgressive = progressive;
		noiseDuration = duration;
	}
	
	void StartInitialSequence(){
		
		float realTime = TimeManager.Instance.MasterSource.TotalTime;
		cameraManager.StartInterpolation(JetSkiCameraManager.CamStates.startCameraTwo,0.5f);
		StartNoise(realTime,5f,4f,false);
		
		Ocean ocean = GameObject.Find("Ocean").GetComponent<Ocean>();
		ocean.scale = 1.0f;
	}
	
	public void OnStartCameraEnter(float time) {
		Debug.Log("OnStartCameraEnter");
		// Placed once on entry and not moved afterwards in this state.
		gameObject.transform.position = fence.transform.TransformPoint(sourceOffset);
		gameObject.transform.LookAt(fence.transform.TransformPoint(targetOffset));
	}
	
	public void OnStartCameraExec(float time) {
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		
		bool noiseActive = false;
		if(time - noiseTimer <= 0f){
			noiseActive = true;
		}
		if(noiseActive){
			float intensityModifier = 1f;
			if(noiseProgressive){
				// A progressive shake fades linearly: with duration 2 and 0.5 s left the modifier
				// is 0.25.
				intensityModifier = (noiseTimer - time)/noiseDuration;
			}
			Vector3 newNoise = new Vector3();
			newNoise.x = Random.Range(-noiseIntensity,noiseIntensity);
			newNoise.y = Random.Range(-noiseIntensity,noiseIntensity);
			newNoise.z = Random.Range(-noiseIntensity,noiseIntensity);
			
			newNoise *=  intensityModifier;
			
			// The blend factor is deltaTime·3.5, capped at 1, or about 0.058 at 60 fps.
			noise = Vector3.Lerp(noise,newNoise,Mathf.Min(deltaTime*3.5f,1));
		} else {
			// Once the shake expires, the noise decays toward zero at the faster rate of 5.
			noise = Vector3.Lerp(noise,new Vector3(),Mathf.Min(deltaTime*5f,1));
		}
	}
	
	public void OnStartCameraExit(float time) {
	}
	
	public void OnStartCameraTwoEnter(float time) {
		Debug.Log("OnStartCameraTwoEnter");
		gameObject.transform.position = fence.transform.TransformPoint(sourceOffsetTwo);
		gameObject.transform.LookAt(fence.transform.TransformPoint(targetOffsetTwo));
	}
	
	public void OnStartCameraTwoExec(float time) {
		float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
		
		bool noiseActive = false;
		if(time - noiseTimer <= 0f){
			noiseActive = true;
		}
		if(noiseActive){
			float intensityModifier = 1f;
			if(noiseProgressive){
				intensityModifier = (noiseTimer - time)/noiseDuration;
			}
			Vector3 newNoise = new Vector3();
			newNoise.x = Random.Range(-noiseIntensity,noiseIntensity);
			newNoise.y = Random.Range(-noiseIntensity,noiseIntensity);
			newNoise.z = Random.Range(-noiseIntensity,noiseIntensity);
			
			newNoise *=  intensityModifier;
			
			noise = Vector3.Lerp(noise,newNoise,Mathf.Min(deltaTime*3.5f,1));
		} else {
			noise = Vector3.Lerp(noise,new Vector3(),Mathf.Min(deltaTime*5f,1));
		}
			// Camera two is pinned back to the fence offsets every frame, plus the shake.
			gameObject.transform.position = fence.transform.TransformPoint(sourceOffsetTwo) + noise;
		gameObject.transform.LookAt(fence.transform.TransformPoint(targetOffsetTwo));
	}
	
	public void OnStartCameraTwoExit(float time) {
	}
}
