/*
 * Spawns pooled cars in one of four lanes ahead of the player and returns them to the pool once
 * the player has passed. After an initial wait, each physics step may claim a random lane whose
 * GameManager SlotMesh field is null. The gem generator reads and writes the same fields, so gem
 * runs skip a lane that holds a car run, and car runs skip a lane that holds gems. addcars places
 * and names the cars and records the newest car's z, and checkForLastcar pools the run by name and
 * frees the lane.
 */
using UnityEngine;

[AddComponentMenu("DalleRio/SpeedRun/Car and Enemy Generator")]
public class CarEnemyGenerator : MonoBehaviour {
	GameManager gameManager;
	Player player;
	public GameObject[] carMesh;
	
	float respawnDistance = 15.0f; // distance to previous respawn
    float playerDistance = 15.0f;
	int chance;
	int whatcars;
	/// <summary>
	/// Seconds before the first car. FixedUpdate adds Time.deltaTime to timeCount until this is
	/// reached, then generates and checks on every physics step.
	/// </summary>
	public float timeBeginCreateCars;
	float timeCount;
	/// <summary>
	/// True while a car run is live; it blocks new runs in generatecars and is the flag
	/// checkForLastcar waits on.
	/// </summary>
	public bool carActive = false;
	GameObject carAdd;
	int countRandom=0;
	float tempLastcar;

	/// <summary>
	/// Static counter behind the car&lt;n&gt; names, reset in Start so a reloaded scene begins at
	/// zero; checkForLastcar finds cars by rebuilding these names.
	/// </summary>
	public static int carCount = 0;
	int lastSlot;
	float tempPosZ;
	
	void Start(){
		carCount = 0;
		gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
		player = (Player)FindObjectOfType(typeof(Player));
	}
	
	void FixedUpdate () {
		if (timeCount < timeBeginCreateCars) {
			timeCount += Time.deltaTime;
		} else {
			generatecars();
			checkForLastcar();
		}
	}
	
	void generatecars(){
		// The int upper bound is exclusive, so chance is 0 to 4; 0 matches no case and nothing
		// spawns this step. countRandom of 1 makes every run a single car.
		chance = Random.Range(0, 5);
		countRandom = 1;	
		if (carMesh.Length > 0) {
            whatcars = Random.Range(0, carMesh.Length);
        }
			
        if(!carActive)
        switch(chance)
        {
		    //slot 1
		    case 1:
			    // An empty lane is claimed by storing the chosen carMesh entry in it and giving
			    // that entry's entityTypes its lane number. A held lane makes generatecars call
			    // itself to draw a fresh lane and car.
			    if(gameManager.SlotMesh1 == null){
				    gameManager.SlotMesh1 = carMesh[whatcars];
				    gameManager.SlotMesh1.GetComponent<entityTypes>().carSlot = 1;
				    string nameOfMesh = carMesh[whatcars].name;
				    addcars(1, countRandom, nameOfMesh);
				    lastSlot = 1;
			    }else{
				    generatecars();	
			    }
		    break;

		    //slot 2
		    case 2:
			    if(gameManager.SlotMesh2 == null){
				    gameManager.SlotMesh2 = carMesh[whatcars];
				    gameManager.SlotMesh2.GetComponent<entityTypes>().carSlot = 2;
				    string nameOfMesh = carMesh[whatcars].name;
				    addcars(2, countRandom, nameOfMesh);
				    lastSlot = 2;
			    }else{
				    generatecars();	
			    }
		    break;
		
		    //slot3
		    case 3:
			    if(gameManager.SlotMesh3 == null){
				    gameManager.SlotMesh3 = carMesh[whatcars];
				    gameManager.SlotMesh3.GetComponent<entityTypes>().carSlot = 3;
				    string nameOfMesh = carMesh[whatcars].name;
				    addcars(3, countRandom, nameOfMesh);
				    lastSlot = 3;
			    }else{
				    generatecars();	
			    }
		    break;
		
		    //slot4
		    case 4:
			    if(gameManager.SlotMesh4 == null){
				    gameManager.SlotMesh4 = carMesh[whatcars];
				    gameManager.SlotMesh4.GetComponent<entityTypes>().carSlot = 4;
				    string nameOfMesh = carMesh[whatcars].name;
				    addcars(4, countRandom, nameOfMesh);
				    lastSlot = 4;
			    }else{
				    generatecars();	
			    }
		    break;
	    }
	    
	}
	
	/// <summary>
	/// Each car comes from ObjectPool by prefab name, goes to the lane's x and y at player z +
	/// respawnDistance + tempPosZ, one unit apart, and is renamed car&lt;carCount&gt;. Example:
	/// player at z 100 and carCount 6 gives car7 at z 115. carCount rises even when the pool
	/// returns nothing, and tempLastcar then keeps its previous value. Cases 2 to 4 differ only in
	/// SlotPosition.
	/// </summary>
	void addcars(int slot, int count, string carName){
		switch(slot){
		case 1:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				carCount += 1;
				Vector3 carPosition = new Vector3(gameManager.SlotPosition1.position.x,gameManager.SlotPosition1.position.y
					,player.transform.position.z + respawnDistance + tempPosZ);
				carAdd = ObjectPool.instance.GetObjectForType(carName, true);
      		    if (carAdd)
       		    {
      				carAdd.transform.position = carPosition;
                    carAdd.transform.GetComponent<AICarMotor>().enabled = true;
                    carAdd.transform.name = "car" + carCount.ToString();
                }
				tempPosZ += 1;
			}	
				tempPosZ = 0;
                    // Records the z of the newest car, when the pool had one, so the run counts as
                    // passed only after the player is beyond it.
                    if (carAdd) tempLastcar =  GameObject.Find("car" + carCount.ToString()).transform.position.z;
					carActive = true;
		break;
		
		case 2:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				carCount += 1;
				Vector3 carPosition = new Vector3(gameManager.SlotPosition2.position.x,gameManager.SlotPosition2.position.y
					,player.transform.position.z + respawnDistance + tempPosZ);
				carAdd = ObjectPool.instance.GetObjectForType(carName, true);
				if(carAdd)
        		{
		  		    carAdd.transform.position = carPosition;
                        carAdd.transform.GetComponent<AICarMotor>().enabled = true;
                        carAdd.transform.name = "car" + carCount.ToString();
                }
				tempPosZ += 1;
			}	
				tempPosZ = 0;
                if (carAdd) tempLastcar =  GameObject.Find("car" + carCount.ToString()).transform.position.z;
				carActive = true;
		break;
		
		case 3:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				carCount += 1;
				Vector3 carPosition = new Vector3(gameManager.SlotPosition3.position.x,gameManager.SlotPosition3.position.y
					,player.transform.position.z + respawnDistance + tempPosZ);
				carAdd = ObjectPool.instance.GetObjectForType(carName, true);
				if(carAdd)
        		{
		  		    carAdd.transform.position = carPosition;
                      carAdd.transform.GetComponent<AICarMotor>().enabled = true;
                      carAdd.transform.name = "car" + carCount.ToString();
                }
				tempPosZ += 1;
			}	
					tempPosZ = 0;
					if (carAdd) tempLastcar =  GameObject.Find("car" + carCount.ToString()).transform.position.z;
					carActive = true;
		break;
		
		case 4:
			tempPosZ = 0;
			for(int i=0;i < countRandom ; i++){
				carCount += 1;
				Vector3 carPosition = new Vector3(gameManager.SlotPosition4.position.x,gameManager.SlotPosition4.position.y
					,player.transform.position.z + respawnDistance + tempPosZ);
				carAdd = ObjectPool.instance.GetObjectForType(carName, true);
				if(carAdd)
        		{
		  		    carAdd.transform.position = carPosition;
                      carAdd.transform.GetComponent<AICarMotor>().enabled = true;
                      carAdd.transform.name = "car" + carCount.ToString();
                }
				tempPosZ += 1;
			}	
				tempPosZ = 0;
				if (carAdd) tempLastcar =  GameObject.Find("car" + carCount.ToString()).transform.position.z;
				carActive = true;
		break;
		}
	}
	
	void checkForLastcar(){
		// Releases the live run, once, when the player is playerDistance (15) units past the last
		// car's z.
		if(carActive && player.transform.position.z > tempLastcar + playerDistance){
			carActive = false;
			// Scans a window of names around carCount: with carCount 10 and countRandom 1 it looks
			// up car4 through car20 and returns each one found to ObjectPool.
			for(int i = (carCount-countRandom)-5; i < carCount+countRandom+10; i++){
				GameObject go = GameObject.Find("car" + i.ToString());
				if(go){
					ObjectPool.instance.PoolObject(go);
				}
			}
			// Only the newest run's lane is freed, so either generator can claim it again.
			if(lastSlot == 1){gameManager.SlotMesh1 = null;}
			if(lastSlot == 2){gameManager.SlotMesh2 = null;}
			if(lastSlot == 3){gameManager.SlotMesh3 = null;}
			if(lastSlot == 4){gameManager.SlotMesh4 = null;}
		}
	}

}
