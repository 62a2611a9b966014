/*
 * Holds the data for one ball skin: sprite name, trail colour, joint anchor, id and price.
 */
using UnityEngine;

public class BallSkin
{
    public string ID;       //用于记录id等，比如买金币
    public string Name;
	public int Price = 666; //价格
    public Color TrailColor;
    public Vector2 JointAnchor;
}
