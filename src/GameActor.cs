/*
 * Grid-based actor that holds an integer cell (x, y) and a facing d, and saves them with a link to
 * its map. Start fixes the cell, parents the object under the map's transform and calls
 * OnDataChanged. OnDataChanged converts the cell into a local position through the map and turns d
 * into a rotation.
 */
using UnityEngine;

public abstract class GameActor : ObjectBase
{
    public enum Deriction : int
    {
        Up = 0,
        Right,
        Down,
        Left,
    }

    public int x;

    public int y;

    public int d;

	public bool passable;
   
    public GameMap map;

    public override void OnSerialize(bool load, Serialize owner, Document.SNode node)
    {
        if (load) {
            this.map = owner.ResolveLinkID(node.get("map", 0L)) as GameMap;
            this.x = node.get("x", this.x);
            this.y = node.get("y", this.y);
            this.d = node.get("d", (int)this.d);
            this.passable = node.get("passable", this.passable);
        }
        else {
            node.put("map", owner.SaveLinkID(this.map));
            node.put("x", this.x);
            node.put("y", this.y);
            node.put("d", (int)this.d);
            node.put("passable", this.passable);
        }
    }

    public virtual void Start() {
        // If either coordinate is zero, both are reset, so a saved cell (0, 5) starts at (1, 1).
        if (this.x == 0 || this.y == 0) {
            this.x = 1;
            this.y = 1;
        }

        if (this.map != null && this.transform.parent == null)
        {
            this.transform.parent = this.map.transform;
        }

        this.OnDataChanged();        
    }

    public virtual void OnDataChanged() {
        // Without a map the local position is left unchanged, while scale and rotation are still
        // reset.
        this.transform.localPosition = this.map != null ? this.map.GetPosition(this.x, this.y) : this.transform.localPosition;
        this.transform.localScale = Vector3.one;
        // d counts quarter turns: d = 1 gives 90 degrees and d = 2 gives 180 degrees about the
        // vertical axis.
        this.transform.localRotation = Quaternion.Euler(new Vector3(0, this.d * 90f, 0));
    }
    
    public virtual void Update() {       
       
    }
}
