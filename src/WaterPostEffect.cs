using UnityEngine;
using System.Collections;

public class WaterPostEffect : MonoBehaviour
{
	public Material waterCompositionMaterial;
	
	#region Mono
	
	void Start()
	{
		StartCoroutine(UltraHackFromHell());
	}

	/// <summary>
	/// Disables the component for one frame after Start, so OnRenderImage is skipped until the next
	/// frame.
	/// </summary>
	IEnumerator UltraHackFromHell()
	{
		enabled = false;
		yield return 0;
		enabled = true;
		
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Get frustum infos
		float camNear = camera.nearClipPlane;
		float camFov = Mathf.Deg2Rad * (camera.fieldOfView / 2);

		//Real near plane values
		float camXScale = Mathf.Cos(camFov);
		// Together with the next line, this gives the near plane half height, near * tan(fov/2).
		// For example, near 0.3 and fov 60 give about 0.173.
		float realCamNear = camNear / camXScale; //real value of the near plane in world space
		float realCamYScale = Mathf.Sin(camFov) * realCamNear; //vertical height of the near plane in world space

		//Now we can retrieve the camera center and the thre bases vectors to retrieve the corners
		Vector3 camForward = transform.position + transform.forward * camNear * 1.01f; //little hack cause real near plane seem a little offset.
		Vector3 camRight = transform.right * camera.aspect * realCamYScale * 1.01f; //We multiply the base vector with the correct length.
		Vector3 camUp = transform.up * realCamYScale * 1.01f;

		if (waterCompositionMaterial != null)
		{
			//Set Main Size
			if (Application.platform == RuntimePlatform.OSXEditor
				|| Application.platform == RuntimePlatform.OSXPlayer
				|| Application.platform == RuntimePlatform.OSXWebPlayer
				|| Application.platform == RuntimePlatform.OSXDashboardPlayer
			)
				waterCompositionMaterial.SetVector("_MainTexSize", new Vector4(source.width, source.height, 0, 0));
			else
				waterCompositionMaterial.SetVector("_MainTexSize", new Vector4(1, 1, 0, 0));

			// Keep the caller's render target and restore it afterwards, so later rendering is not
			// redirected to destination.
			RenderTexture previousActiveRT = RenderTexture.active;
			RenderTexture.active = destination;
			waterCompositionMaterial.SetTexture("_MainTex", source);

			// We don't touch zbuffer
			GL.PushMatrix();
			// Clears depth only. The colour already in destination is kept.
			GL.Clear(true, false, Color.black);
			
			// The quad is built in world space just past the near plane, so the current camera
			// matrices map it to full screen. Every material pass draws it once.
			for (int i = 0; i < waterCompositionMaterial.passCount; i++)
			{
				waterCompositionMaterial.SetPass(i);
				GL.Begin(GL.QUADS);
				//BL
				GL.TexCoord2(0.0f, 0.0f);
				GL.Vertex(camForward - camUp - camRight);
				//BR
				GL.TexCoord2(1.0f, 0.0f);
				GL.Vertex(camForward - camUp + camRight);
				//TR
				GL.TexCoord2(1.0f, 1.0f);
				GL.Vertex(camForward + camUp + camRight);
				//TL
				GL.TexCoord2(0.0f, 1.0f);
				GL.Vertex(camForward + camUp - camRight);
				GL.End();
			}
			
			GL.PopMatrix();
			RenderTexture.active = previousActiveRT;
		} else
			//do to crash without postprocessing
			Graphics.Blit(source, destination);
	}
	#endregion
}
