/*
 * Runs each bot as a per-frame state machine driven by the NavMeshAgent. In state 0 the bot chases
 * the player's position plus a random offset, and switches to state 1 when a close-range ray hits
 * the Player. State 1 stops the agent and plays attacks until a random roll returns it to state 0.
 * A boss takes its gait from the health on its own Player component. GameController.botNum rises
 * in Start and falls on despawn or Death, and Death pays the player through DeathAction.
 */
using UnityEngine;

using System;
public class BotController : MonoBehaviour {
	public int health;

	Transform player;
	// player position deviation value
	//当我们移动目标的时候我们要让机器人预判目标的位置移动
	Vector3 p_dv;

	NavMeshAgent agent;
	// 0 - wandering
	// 1 - attacking
	// 2 - wetreat
	public int state;

	public bool isActive=true;
	public WeaponController weapons;

	public GameObject[] weaponsMesh;
	public GameObject coin;

	void Start () {
		if(Shaders.Length>0) {
			meshObj.material=Shaders[UnityEngine.Random.Range(0,Shaders.Length)];
		} 
		GameObject.Find("GameController").GetComponent<GameController>().botNum++;
		player=GameObject.Find("FPSController").transform;
		
		agent=GetComponent<NavMeshAgent>();
		// The float Random.Range includes its max, so each bot gets its own speed from 0.5 to 1.2.
		agent.speed=UnityEngine.Random.Range(0.5f,1.2f);

		p_dv=Vector3.zero;

		state=0;

		// The integer Random.Range excludes its max, so attackRandomNumber is 0 or 1 and stays
		// fixed for this bot. It picks attack1 or attack2, or attack or bite for a boss.
		walkRandomNumber=UnityEngine.Random.Range(0,4);
		attackRandomNumber=UnityEngine.Random.Range(0,2);
	
	}
	public Animation anim;
	public Animator animator;

	public GameObject BotRagDoll;
	public GameObject[] sndDeath;

	public AudioSource walk;
	public AudioSource attack;
	
	public int botID;

	public Material[] Shaders;
	public SkinnedMeshRenderer meshObj;

	private int walkRandomNumber;
	private int attackRandomNumber;
	
	private int walkAnimNumber;
	// Update is called once per frame
	void Update () {
		if(isActive) {
	
			// Wandering
			if(state==0) {
				// Re-rolled from {1, 2} on every frame, so non-boss bots choose walk1 or walk2
				// afresh each frame.
				walkAnimNumber=UnityEngine.Random.Range(1,3);
				if(!isBos) {
					// One chance in 1000 per frame to spawn the walking sound; bosses use 1 in
					// 300.
					if(UnityEngine.Random.Range(0,1000)==1) {
						UnityEngine.Object.Instantiate(Resources.Load("walking"),transform.position,Quaternion.Euler(Vector3.zero));
					}
					
					if(walkAnimNumber==1){
						anim.Play("walk1");
					}
					if(walkAnimNumber==2){
						anim.Play("walk2");

					}
				}else{
					if(UnityEngine.Random.Range(0,300)<1) {
						UnityEngine.Object.Instantiate(Resources.Load("walkingbos"),transform.position,Quaternion.Euler(Vector3.zero));
					}
					// Boss gait: below 100 it plays death once and stops, then crawls at 0.5; 100
					// to 499 walks at 1; from 500 it runs at 2.5.
					if(transform.GetComponent<Player>().health<100){
						if(dieAnim){
							agent.speed=0.5f;
							animator.Play("crawl");
						}else{
							agent.speed=0;
							animator.Play("death");
							dieAnim=true;

						}

					}
					else if(transform.GetComponent<Player>().health<500&& transform.GetComponent<Player>().health>=100){
						animator.Play("walk");
						agent.speed=1;
					}
					else{
						animator.Play("run");
						agent.speed=2.5f;
					}
				}
				if(!agent.isActiveAndEnabled) {
			    	agent.Resume();
				}	
				if(agent.isActiveAndEnabled&&agent.isOnNavMesh) {
					agent.SetDestination(player.position+p_dv);
				}
				
				// Collide with the player
				if(Vector3.Distance(transform.position,player.position)<2 && Time.frameCount%10==0) {
					transform.LookAt(player.position);
					
					transform.rotation=Quaternion.Euler(new Vector3(0,transform.rotation.eulerAngles.y,0));

					RaycastHit hit;
					Ray ray=new  Ray(transform.position,transform.forward);
					if(Physics.Raycast(ray,out hit)) {
						if(hit.collider.tag=="Player") {
							state=1;
						}
					}
				}
				
				// Every so often, change our player position deviation value
				//每隔一段时间改变偏移的值
				if(Time.frameCount%80==0) {
					float offset=3;
					p_dv=new Vector3(UnityEngine.Random.Range(-1f,1f)*offset,0,UnityEngine.Random.Range(-1f,1f)*offset);
				}
				
			} // State 0

			if(state==1) {
				// The spawned copy is renamed "attack", so this name lookup keeps at most one such
				// prefab in the scene across all bots.
				if(GameObject.Find("attack")==null) {
				UnityEngine.Object.Instantiate(Resources.Load("attack"),transform.position,Quaternion.Euler(Vector3.zero)).name="attack";
				
				}
				agent.Stop();
				    
				// Turning and animation run every third frame. With a 1-in-30 exit roll each time,
				// a bot stays in attack for about 90 frames on average.
				if(Time.frameCount%3==0) {
					
					transform.LookAt(player.position);
					
					transform.rotation=Quaternion.Euler(new Vector3(0,transform.rotation.eulerAngles.y,0));
					
					if(UnityEngine.Random.Range(0, 5) == 1 ){
					}
					if(!isBos){
						
						if(attackRandomNumber<1){
							anim.Play("attack1");
						}
						if(attackRandomNumber>=1){
							anim.Play("attack2");
						}
						if(UnityEngine.Random.Range(0,30)==1){
							state=0;
							agent.Resume();
						}
					
					}else{
						if(transform.GetComponent<Player>().health<100){
							animator.Play("crawl");
						}else{
							// The boss attack plays only on rolls 5 to 9 of 0 to 9, about half the
							// eligible frames.
							if(attackRandomNumber<1&&UnityEngine.Random.Range(0, 10) >4){
							animator.Play("attack");
							}
							if(attackRandomNumber>=1&&UnityEngine.Random.Range(0, 10) >4){
							animator.Play("bite");
							}	
						}

						if(UnityEngine.Random.Range(0,30)==1){
							state=0;
							agent.Resume();
						}
					}
				
				}
				if(state==2) {
					state=1;
				}
					
				// Every 30th frame, an attacking bot more than 20 units from the player is removed
				// after releasing its botNum count and the boss flag.
				if(Time.frameCount%30==0 && Vector3.Distance(player.position,transform.position)>20) {
					GameObject.Find("GameController").GetComponent<GameController>().botNum--;
					if(isBos){
						GameObject.Find("GameController").GetComponent<GameController>().isbos=false;
					}
					UnityEngine.Object.Destroy(gameObject);
				}
				
			} // State 1

			
		} // isActive
	}

	

	public void Resume () {
		if(isActive) {
			agent.Resume();
		}else {
			agent.Stop();
		}
	}

	public bool isBos;
	public bool dieAnim;

	public void Death () {
		// A death sound spawns only on rolls 2 to 4 of 0 to 4, a 3-in-5 chance.
		if(UnityEngine.Random.Range(0,5)>1){
		Instantiate(sndDeath[UnityEngine.Random.Range(0,sndDeath.Length)],transform.position,Quaternion.Euler(Vector3.zero));
		Debug.LogError("ddddddddiiiiiiiiiiiiiiiieeee");
		}
		GameObject.Find("GameController").GetComponent<GameController>().botNum--;
		if(isBos){
			GameObject.Find("GameController").GetComponent<GameController>().isbos=false;
		}
		isActive=false;
		DeathAction();
		if(agent.isActiveAndEnabled) {
		   	agent.Stop();
		}
		// The ragdoll tilts up to 5 degrees on X and Z, with yaw fixed at 180; non-boss ragdolls
		// copy this bot's material.
		GameObject ragdoll=(GameObject)Instantiate(BotRagDoll,transform.position,Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-5f,5f),180,UnityEngine.Random.Range(-5f,5f))));
		if(!isBos){
			ragdoll.GetComponent<MaterialChanger>().ChangeMaterial(meshObj.material);
		}
		gameObject.SetActive(false);
		ragdoll.SetActive(true);
	}
	
	void DeathAction() {
		// A normal kill adds 1 kill and 15 money; a boss adds 9 more kills and 150 more money,
		// giving 10 and 165.
		player.GetComponent<PlayerController>().mission_Kills++;
		if(isBos){
			player.GetComponent<PlayerController>().mission_Kills+=9;
			player.GetComponent<PlayerController>().money+=150;
		}
		player.GetComponent<PlayerController>().money+=15;
		player.GetComponent<PlayerController>().UpdateScore();
		Debug.LogWarning("kill bot");
		
		Debug.LogWarning("delete bot");
		Destroy(gameObject);
		
	}
}
