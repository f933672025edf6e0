// Stand-in for NGUI's widgets: a UILabel keeps the text it shows, a UITexture the texture it draws. Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}
