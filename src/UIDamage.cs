/*
 * Shows floating battle numbers and tips over a target. Create adds the popup under the first UI
 * root. SetDamage adds one child label for each non-zero part of a Damage. Update keeps projecting
 * the target's world position into the UI camera. A popup for a target that already has popups
 * waits 0.5 seconds per earlier one, with its labels hidden and its lifetime extended, and it
 * leaves the target's list when destroyed.
 */
using battle;
using System.Collections.Generic;
using UnityEngine;

public class UIDamage : MonoBehaviour
{
	private Vector3 targetWorldPos;

	public GameObject label_hp_damage_prefab;

	public GameObject label_hp_critical_prefab;

	public GameObject label_hp_recover_prefab;

	public GameObject label_en_prefab;

	public GameObject label_sp_prefab;

	public GameObject label_eva_prefab;

	public GameObject label_tip_prefab;

	private float _delay;

	private GameBattler _target;

	/// <summary>
	/// While a delay is pending it only counts down, and it shows the children once the delay
	/// reaches zero. Otherwise it projects a point 1 unit above the target through the main camera
	/// and back into UI world space.
	/// </summary>
	private void Update()
	{
		if (_delay > 0f)
		{
			_delay -= Time.deltaTime;
			if (_delay <= 0f)
			{
				for (int i = 0; i < base.transform.childCount; i++)
				{
					base.transform.GetChild(i).gameObject.SetActive(value: true);
				}
			}
		}
		else
		{
			Vector3 position = Camera.main.WorldToScreenPoint(targetWorldPos + new Vector3(0f, 1f, 0f));
			position.z = 0f;
			position = UICamera.mainCamera.ScreenToWorldPoint(position);
			base.transform.position = position;
		}
	}

	public void SetTip(Vector3 pos, string tip)
	{
		targetWorldPos = pos;
		GameObject gameObject = NGUITools.AddChild(base.gameObject, label_tip_prefab);
		UILabel component = gameObject.GetComponent<UILabel>();
		component.text = tip;
		// The popup is placed at once instead of waiting for the next frame.
		Update();
	}

	public void SetDamage(Vector3 targetPos, Damage sr)
	{
		targetWorldPos = targetPos;
		// Positive hp or any absorb gives a damage label, using the critical prefab when the flag
		// is Critical. The absorb line is shown only when absorb is above zero. Negative hp gives
		// a recovery label with the absolute value, and hp 0 with no absorb shows no hp label.
		if (sr.hp > 0 || sr.absorb > 0)
		{
			if (sr.flag == DamageType.Critical)
			{
				GameObject gameObject = NGUITools.AddChild(base.gameObject, label_hp_critical_prefab);
				BitmapFont componentInChildren = gameObject.GetComponentInChildren<BitmapFont>();
				UILabel componentInChildren2 = gameObject.GetComponentInChildren<UILabel>();
				if (componentInChildren != null)
				{
					componentInChildren.number = sr.hp;
				}
				if (sr.absorb > 0)
				{
					componentInChildren2.text = string.Format(DataSet.text("ui_absorb_1"), sr.absorb);
				}
				else
				{
					componentInChildren2.gameObject.SetActive(value: false);
				}
			}
			else
			{
				GameObject gameObject2 = NGUITools.AddChild(base.gameObject, label_hp_damage_prefab);
				BitmapFont componentInChildren3 = gameObject2.GetComponentInChildren<BitmapFont>();
				UILabel componentInChildren4 = gameObject2.GetComponentInChildren<UILabel>();
				if (componentInChildren3 != null)
				{
					componentInChildren3.number = sr.hp;
				}
				if (sr.absorb > 0)
				{
					componentInChildren4.text = string.Format(DataSet.text("ui_absorb_1"), sr.absorb);
				}
				else
				{
					componentInChildren4.gameObject.SetActive(value: false);
				}
			}
		}
		else if (sr.hp < 0)
		{
			GameObject gameObject3 = NGUITools.AddChild(base.gameObject, label_hp_recover_prefab);
			BitmapFont componentInChildren5 = gameObject3.GetComponentInChildren<BitmapFont>();
			if (componentInChildren5 != null)
			{
				componentInChildren5.number = Mathf.Abs(sr.hp);
			}
		}
		// The evade label is added from the flag alone, alongside any hp label.
		if (sr.flag == DamageType.Eva)
		{
			GameObject gameObject4 = NGUITools.AddChild(base.gameObject, label_eva_prefab);
			UILabel component = gameObject4.GetComponent<UILabel>();
			if (component != null)
			{
				component.text = DataSet.text("ui_sb");
			}
		}
		// Energy and sp changes show their absolute values, so gains and losses use the same
		// format text.
		if (sr.en != 0)
		{
			GameObject gameObject5 = NGUITools.AddChild(base.gameObject, label_en_prefab);
			UILabel component2 = gameObject5.GetComponent<UILabel>();
			component2.text = string.Format(DataSet.text("ui_ll_add_1"), Mathf.Abs(sr.en));
		}
		if (sr.sp != 0)
		{
			GameObject gameObject6 = NGUITools.AddChild(base.gameObject, label_sp_prefab);
			UILabel component3 = gameObject6.GetComponent<UILabel>();
			component3.text = string.Format(DataSet.text("ui_js_add_1"), Mathf.Abs(sr.sp));
		}
		Update();
	}

	public void SetDamage(GameBattler target, Damage sr)
	{
		// Called before _delay is set, so its Update places the popup right away.
		SetDamage(target.transform.position, sr);
		_target = target;
		// Each earlier popup on the target adds 0.5 seconds. With two popups already there, this
		// one waits 1 second, its DestroyThisTimed time grows by 1, and its labels stay hidden
		// until then.
		_delay = (float)target.DamageList.Count * 0.5f;
		if (_delay > 0f)
		{
			GetComponent<DestroyThisTimed>().time += _delay;
			for (int i = 0; i < base.transform.childCount; i++)
			{
				base.transform.GetChild(i).gameObject.SetActive(value: false);
			}
		}
		target.DamageList.Add(this);
	}

	private void OnDestroy()
	{
		if (_target != null)
		{
			// Leaving the target's list means later popups count only the ones still alive when
			// working out their delay.
			_target.DamageList.Remove(this);
		}
	}

	public static UIDamage Create()
	{
		// Returns null when no Level instance exists.
		if (Level.Instance != null)
		{
			return NGUITools.AddChild(UIRoot.list[0].gameObject, Level.Instance.uidamagePrefab.gameObject).GetComponent<UIDamage>();
		}
		return null;
	}
}
