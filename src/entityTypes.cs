using UnityEngine;

public class entityTypes : MonoBehaviour
{
    public int carSlot; // the lane (1 to 4) its car was last placed in
}
