using UnityEngine;

/// <summary>
/// Draws the rope between the two players with the current skin's settings.
/// </summary>
public class Rope : MonoBehaviour
{
    public static Rope instance;

    public Vector2 ropeOffset;
    public Vector2 ropeOffset2;
    public float lineWidth;
    public Vector2 UVScrollRate;
    public bool needsFlip;

    LineRenderer line;

    void Awake()
    {
        instance = this;
        line = GetComponent<LineRenderer>();
        line.positionCount = 2;
    }

    public void SetRopeMat(Material m)
    {
        line.material = m;
    }

    void LateUpdate()
    {
        PlayerObject[] players = PlayerController.instance.Players;
        // needsFlip draws the line from player 2 to player 1.
        line.SetPosition(needsFlip ? 1 : 0, players[0].transform.position + (Vector3)ropeOffset);
        line.SetPosition(needsFlip ? 0 : 1, players[1].transform.position + (Vector3)ropeOffset2);
        line.startWidth = lineWidth;
        line.endWidth = lineWidth;
        line.material.mainTextureOffset += UVScrollRate * Time.deltaTime;
    }
}
