/*
 * Places a boss on its map cell, shifted half a cell on x and z, with unit scale and a facing of d
 * times 90 degrees about the vertical axis.
 */
using UnityEngine;
using battle;

public class GameBoss : GameCharactor
{

    public GameBoss()
    {
    }

    public override int GetClassType()
    {
        return 55;
    }

    public void Awake()
    {
    }

    public override void OnDataChanged()
    { 
        transform.localPosition = map != null ? map.GetPosition(x, y) + new Vector3(0.5f,0,0.5f) : transform.localPosition;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.Euler(new Vector3(0, ((int)d) * 90, 0));
    }
}
