using UnityEngine;

[AddComponentMenu ("DalleRio/SpeedRun/Disable Renderes")]
public class DisableRenderes : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
        renderer.enabled = false;
    }
}
