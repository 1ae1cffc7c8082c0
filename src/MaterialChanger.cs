using UnityEngine;

public class MaterialChanger : MonoBehaviour {
	// The ragdoll wears the material of the bot that died.
	public void ChangeMaterial (Material material) {
		GetComponentInChildren<SkinnedMeshRenderer>().material=material;
	}
}
