using UnityEngine;

public class WeaponController : MonoBehaviour {
	[System.Serializable]
	public class Weapon {
		public int bulletsInMag;
		public int bulletsMag;
		public int bulletsMagSize;
	}

	public Weapon[] weapons;
	public int currentWeaponId;

	// Sent by PlayerController on win, loss and death.
	void StopController () {
		enabled=false;
	}
}
