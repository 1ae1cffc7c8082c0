/*
 * StartFade shows a red overlay at full alpha; each Update lowers alpha by deltaTime/fadeTime,
 * hiding it after 0.5 seconds.
 */
using UnityEngine;

public class fader : MonoBehaviour {
	// Full-screen damage overlay.
	public UnityEngine.UI.Image overlay;
	public float fadeTime=0.5f;

	private float alpha;

	public void StartFade () {
		alpha=1;
		overlay.enabled=true;
	}

	void Update () {
		if(alpha>0) {
			alpha-=Time.deltaTime/fadeTime;
			overlay.color=new Color(1,0,0,alpha);
			overlay.enabled=alpha>0;
		}
	}
}
