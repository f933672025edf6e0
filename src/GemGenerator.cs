/*
 * Lays runs of pooled gems in a random free lane ahead of the player and returns them to the pool
 * once the player passes. Every physics step, generateGems tries to start a run when none is live.
 * It claims a lane through the same GameManager SlotMesh fields the car generator uses. addGems
 * places and names the gems and records the last one's z, and checkForLastGem pools the run by
 * name and frees the lane.
 */
using UnityEngine;

[AddComponentMenu("DalleRio/SpeedRun/Gem Generator")]
public class GemGenerator : MonoBehaviour {
	GameManager gameManager;
	Player player;
	public GameObject[] gemMesh;
	
	/// <summary>
	/// Gems of a run start this far ahead of the player's z at spawn time.
	/// </summary>
	float generateDistance = 12.0f; // distance to previous generate
	int chance;
	int whatGems;
	public bool gemActive = false;
	GameObject gemAdd;
	/// <summary>
	/// Counter behind the GEM&lt;n&gt; names. It is per instance and never reset, so names keep
	/// rising across runs.
	/// </summary>
	int gemCount;
	int countRandom=0;
	float tempLastGem;
	int lastSlot; //what's the slot of last generated gems

	float tempPosZ;
	
	void Start(){
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		player = (Player)FindObjectOfType(typeof(Player));
	}
	
	void FixedUpdate () {
		generateGems();
		checkForLastGem();
	}
	
	void generateGems(){
		// chance is 0 to 4; 0 matches no case, so no run starts this step and the next physics
		// step tries again.
		chance = Random.Range(0, 5);
		// Each run is 5 to 15 gems, since the int upper bound is exclusive; drawn only while no
		// run is live, so checkForLastGem scans with the length of the run that was laid.
		if(gemActive == false)
		countRandom = Random.Range(5,16);
		if(gemMesh.Length > 0)
			whatGems = Random.Range(0, gemMesh.Length);
		if(gemActive == false)
			switch(chance){
						//slot 1
						case 1:
							// A held lane makes generateGems call itself, drawing a new chance,
							// run length and mesh because gemActive is still false.
							if(gameManager.SlotMesh1 == null){
								gameManager.SlotMesh1 = gemMesh[whatGems];
								addGems(1, countRandom, gemMesh[whatGems].name);
								lastSlot = 1;
							}else{
								generateGems();	
							}
						break;
						
						//slot 2
							case 2:
							if(gameManager.SlotMesh2 == null){
								gameManager.SlotMesh2 = gemMesh[whatGems];
								addGems(2, countRandom, gemMesh[whatGems].name);
								lastSlot = 2;
							}else{
								generateGems();	
							}
						break;
						
						//slot3
							case 3:
							if(gameManager.SlotMesh3 == null){
								gameManager.SlotMesh3 = gemMesh[whatGems];
								addGems(3, countRandom, gemMesh[whatGems].name);
								lastSlot = 3;
							}else{
								generateGems();	
							}
						break;
						
						//slot4
							case 4:
							if(gameManager.SlotMesh4== null){
								gameManager.SlotMesh4 = gemMesh[whatGems];
								addGems(4, countRandom, gemMesh[whatGems].name);
								lastSlot = 4;
							}else{
								generateGems();	
							}
						break;
					}
	}
	
	/// <summary>
	/// Places countRandom gems one unit apart at the lane's x and y, starting at player z +
	/// generateDistance, and names each GEM&lt;gemCount&gt;. Example: player at z 50 and
	/// countRandom 8 gives gems at z 62 through 69, so tempLastGem is 69 and the run is released
	/// past 71. Cases 2 to 4 differ only in SlotPosition.
	/// </summary>
	void addGems(int slot, int count, string gemName){
		switch(slot){
		case 1:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				gemCount += 1;
				gemAdd = ObjectPool.instance.GetObjectForType(gemName, true);
				gemAdd.transform.position = new Vector3(gameManager.SlotPosition1.position.x,gameManager.SlotPosition1.position.y
					,player.transform.position.z + generateDistance + tempPosZ);
				gemAdd.name = "GEM" + gemCount.ToString();
				tempPosZ += 1;
			}	
				tempPosZ = 0;
				tempLastGem =  GameObject.Find("GEM" + gemCount.ToString()).transform.position.z;
				gemActive = true;
		break;
		
		case 2:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				gemCount += 1;
				gemAdd = ObjectPool.instance.GetObjectForType(gemName, true);
				gemAdd.transform.position = new Vector3(gameManager.SlotPosition2.position.x,gameManager.SlotPosition2.position.y
					,player.transform.position.z + generateDistance + tempPosZ);
				gemAdd.name = "GEM" + gemCount.ToString();
				tempPosZ += 1;
			}	
				tempPosZ = 0;
				tempLastGem =  GameObject.Find("GEM" + gemCount.ToString()).transform.position.z;
				gemActive = true;
		break;
		
		case 3:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				gemCount += 1;
				gemAdd = ObjectPool.instance.GetObjectForType(gemName, true);
				gemAdd.transform.position = new Vector3(gameManager.SlotPosition3.position.x,gameManager.SlotPosition3.position.y
					,player.transform.position.z + generateDistance + tempPosZ);
				gemAdd.name = "GEM" + gemCount.ToString();
				tempPosZ += 1;
			}	
				tempPosZ = 0;
				tempLastGem =  GameObject.Find("GEM" + gemCount.ToString()).transform.position.z;
				gemActive = true;
		break;
		
		case 4:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				gemCount += 1;
				gemAdd = ObjectPool.instance.GetObjectForType(gemName, true);
				gemAdd.transform.position = new Vector3(gameManager.SlotPosition4.position.x,gameManager.SlotPosition4.position.y
					,player.transform.position.z + generateDistance +tempPosZ);
				gemAdd.name = "GEM" + gemCount.ToString();
				tempPosZ += 1;
			}
				tempPosZ = 0;
				tempLastGem =  GameObject.Find("GEM" + gemCount.ToString()).transform.position.z;
				gemActive = true;
		break;
		}
		
	}
	
	void checkForLastGem(){
		// A live gem run is released, once, when the player is 2 units past its last gem.
		if(gemActive && player.transform.position.z > tempLastGem + 2f){
			gemActive = false;
			// Scans names with a margin beyond the latest run, from gemCount-countRandom-5 up to
			// gemCount+countRandom+9, countRandom being the length of that run.
			for(int i = (gemCount - countRandom)-5; i < gemCount+countRandom+10; i++){
				if(GameObject.Find("GEM" + i.ToString()) != null){
					ObjectPool.instance.PoolObject(GameObject.Find("GEM" + i.ToString()));
				}
			}
			// Only the newest run's lane is freed, making it available to either generator again.
			if(lastSlot == 1){gameManager.SlotMesh1 = null;}
			if(lastSlot == 2){gameManager.SlotMesh2 = null;}
			if(lastSlot == 3){gameManager.SlotMesh3 = null;}
			if(lastSlot == 4){gameManager.SlotMesh4 = null;}
		}
	}
}
