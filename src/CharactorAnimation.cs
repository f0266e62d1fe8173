/*
 * Dragging spins the factory map's attacker model about its own up axis, and a click plays a
 * random attack skill. Both do nothing when the current map is not a GameMapFactory or has no
 * attacker.
 */
using UnityEngine;

public class CharactorAnimation : MonoBehaviour
{
		
		public float rotateSpeed = 2000f;
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		void OnDrag (Vector2 delta)
		{
				GameMapFactory gmf = GameMap.Instance as GameMapFactory;
				if (gmf != null && gmf.attacker != null) {

						// Example: delta.x 5 over a 0.02 s frame turns 5 × 2000 × 0.02 = 200
						// degrees, negated.
						gmf.attacker.transform.Rotate (Vector3.up, -delta.x * rotateSpeed * Time.deltaTime, Space.Self);
				}
				
		}

		void OnClick ()
		{
				GameMapFactory gmf = GameMap.Instance as GameMapFactory;
				if (gmf != null && gmf.attacker != null) {
					
						gmf.AttackRandomSkill ();
						
				}
		}
}
