// Stand-in for 2D Toolkit's sprite and text mesh: they keep what they would draw.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public Vector3 scale = Vector3.one;
    public string spriteName = "";
    public int SortingOrder;

    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
}
