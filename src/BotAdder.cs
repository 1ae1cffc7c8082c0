/*
 * Spawns the bot prefab near this object, once in Start or every botTimeDelay seconds while
 * makeNewBots is set, but only when GameController's CanMakeBot allows it.
 */
using UnityEngine;

public class BotAdder : MonoBehaviour {
	public float radius;
	public float botTimeDelay;
	public GameObject bot;
	GameController gm;

	private float _t;
	
	void Start () {
		gm=GameObject.Find("GameController").GetComponent<GameController>();
		
		if(makeNewBots) {
			_t=botTimeDelay;
		}else {
			MakeBot();
		}
	}

	public bool makeNewBots;
	
	void Update () {
		if(makeNewBots) {
			_t-=Time.deltaTime;
			if(_t<=0) {
				_t=botTimeDelay;
			
				MakeBot();
			}
		}
	}
	
	void MakeBot () {
		if(gm.CanMakeBot()) {
			// X and Z offsets are each uniform in [-radius, radius], so bots land in a square at
			// this object's height.
			Vector3 pos=transform.position+new Vector3(Random.Range(-radius,radius),0,Random.Range(-radius,radius));
			Object.Instantiate(bot,pos,Quaternion.Euler(new Vector3(0,Random.Range(0,360),0)));
		}
	}
}
