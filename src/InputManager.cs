/*
 * Tracks held state for the left and right arrow keys and their A and D alternates, and offers
 * touch, mouse, Return-key and accelerometer queries through a static Instance. Update turns
 * key-down and key-up edges into held flags, which GetLeftPressed and GetRightPressed combine so
 * either key of a pair counts. Awake clears the remote-debug flags outside the Windows and macOS
 * editors, so GetAccelerometer's debug path works only in the editor.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{

    public bool remotedebug_android = true;
    public bool remotedebug_iphone = true;

    private readonly KeyCode buttonRight = KeyCode.RightArrow;
    private readonly KeyCode buttonLeft = KeyCode.LeftArrow;

    private readonly KeyCode ALTbuttonRight = KeyCode.D;
    private readonly KeyCode ALTbuttonLeft = KeyCode.A;

    private bool buttonRightPressed;
    private bool buttonLeftPressed;

    private bool ALTbuttonRightPressed;
    private bool ALTbuttonLeftPressed;

    private static InputManager instance;
    public static InputManager Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    void Awake()
    {
        if (Application.platform != RuntimePlatform.WindowsEditor &&
            Application.platform != RuntimePlatform.OSXEditor)
        {
            remotedebug_android = false;
            remotedebug_iphone = false;
        }
        if (remotedebug_iphone && remotedebug_android)
            Debug.LogWarning("RemoteDebug Activated to Two Platforms!");

        // Each Awake overwrites the static, so Instance returns the last InputManager to wake.
        instance = this;
        buttonLeftPressed = buttonRightPressed = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A flag is set on the frame its key goes down and cleared on the frame it goes up, so it
        // stays true for every frame in between.
        if (!buttonLeftPressed)
        {
            if (Input.GetKeyDown(buttonLeft))
                buttonLeftPressed = true;
        }
        else
        {
            if (Input.GetKeyUp(buttonLeft))
                buttonLeftPressed = false;
        }
        if (!buttonRightPressed)
        {
            if (Input.GetKeyDown(buttonRight))
                buttonRightPressed = true;
        }
        else
        {
            if (Input.GetKeyUp(buttonRight))
                buttonRightPressed = false;
        }


        if (!ALTbuttonLeftPressed)
        {
            if (Input.GetKeyDown(ALTbuttonLeft))
                ALTbuttonLeftPressed = true;
        }
        else
        {
            if (Input.GetKeyUp(ALTbuttonLeft))
                ALTbuttonLeftPressed = false;
        }
        if (!ALTbuttonRightPressed)
        {
            if (Input.GetKeyDown(ALTbuttonRight))
                ALTbuttonRightPressed = true;
        }
        else
        {
            if (Input.GetKeyUp(ALTbuttonRight))
                ALTbuttonRightPressed = false;
        }
    }

    public bool GetAnyTouch()
    {
        return Input.GetKeyDown(KeyCode.Return);
    }
    /// <summary>
    /// Reports a hit only for a touch in its Began phase, or a left-button press when there are no
    /// touches, strictly inside region; positions exactly on an edge don't count. The loop stops at
    /// the first touch that hits. Positions are screen pixels from the bottom-left.
    /// </summary>
    public bool GetTouchOn(Rect region)
    {
        bool touching = false;
        if (Input.touchCount > 0)
        {
            for (int i = 0; !touching && i < Input.touchCount; ++i)
            {
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    if (Input.touches[i].position.x > region.xMin)
                        if (Input.touches[i].position.x < region.xMax)
                            if (Input.touches[i].position.y > region.yMin)
                                if (Input.touches[i].position.y < region.yMax)
                                    touching = true;
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            if (Input.mousePosition.x > region.xMin)
                if (Input.mousePosition.x < region.xMax)
                    if (Input.mousePosition.y > region.yMin)
                        if (Input.mousePosition.y < region.yMax)
                            touching = true;
        }
        return touching;
    }

    public bool GetRightPressed()
    {
        return buttonRightPressed || ALTbuttonRightPressed;
    }

    public bool GetLeftPressed()
    {
        return buttonLeftPressed || ALTbuttonLeftPressed;
    }

    public float GetAccelerometer()
    {
        // Both branches read the x tilt. Any other platform returns 0 unless a remote-debug flag
        // survived Awake, which happens only in the editor.
        if (Application.platform == RuntimePlatform.Android || remotedebug_android)
            return Input.acceleration.x;
        if (Application.platform == RuntimePlatform.IPhonePlayer || remotedebug_iphone)
            return Input.acceleration.x;
        return 0.0f;
    }
}
