/*
 * Plays a unit's visual side. Update slides the transform from a start to a target local position
 * over a time set by MoveTo, setting the Animator "speed" float to 1 while moving and 0 otherwise.
 * The two Action overloads jump straight to attack, skill, evade or hit states by hashed state
 * name. The Animator is only looked up in Start, so it must have run before Update or Action touch
 * it.
 */
using UnityEngine;
public class Actor : MonoBehaviour
{
    Animator anim;

    public float moveSpeed;
    bool moving;
    /// <summary>
    /// eAT_None matches no case in Action, so passing it plays nothing.
    /// </summary>
    public enum ActionType
    {
        eAT_None = 0,
        eAT_Attack = 1,
        eAT_Skill1 = 2,
        eAT_Skill2 = 3,
        eAT_Hit = 4,
    }
    /// <summary>
    /// State hashes are computed once, so each Play call uses an int instead of hashing a string.
    /// </summary>
    static int idle = Animator.StringToHash("Base Layer.idle");
    static int move = Animator.StringToHash("Base Layer.move");
    static int attack = Animator.StringToHash("Base Layer.attack");
    static int skill1 = Animator.StringToHash("Base Layer.skill1");
    static int skill2 = Animator.StringToHash("Base Layer.skill2");
    static int eva = Animator.StringToHash("Base Layer.eva");
    static int hit = Animator.StringToHash("Base Layer.hit");
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        target = transform.localPosition;
    }

    Vector3 start;
    Vector3 target;

    float moveTime;
    // Update is called once per frame
    void Update()
    {
        UpdateMove();
    }

    void UpdateMove()
    {
        if (moving)
        {
            anim.SetFloat("speed", 1.0f);
            // moveSpeed is the length of one MoveTo in seconds, not a velocity: with ms = 0.5,
            // moveTime grows by deltaTime * 2 and reaches 1 after about half a second.
            moveTime += Time.deltaTime * (1.0f / moveSpeed);
            // Clamping to exactly 1 lets the equality test below end the move and leaves the
            // object precisely on target.
            moveTime = Mathf.Min(moveTime, 1);
            transform.localPosition = Vector3.Lerp(start, target, moveTime);
            if (moveTime == 1)
            {
                moving = false;
            }
        }
        else
        {
            anim.SetFloat("speed", 0.0f);
        }
    }

    public void MoveTo(Vector3 tartetPos, float ms)
    {
        start = transform.localPosition;
        this.target = tartetPos;
        this.moveSpeed = ms;
        this.moving = true;
        // Resetting moveTime and taking start from the current position means a MoveTo issued
        // mid-move begins a fresh lerp from wherever the object is now.
        this.moveTime = 0;
    }

    public void Action(ActionType at)
    {
        switch (at)
        {
            case ActionType.eAT_Attack:
                anim.Play(attack);
                break;
            case ActionType.eAT_Skill1:
                anim.Play(skill1);
                break;
            case ActionType.eAT_Skill2:
                anim.Play(skill2);
                break;
            case ActionType.eAT_Hit:
                anim.Play(hit);
                break;
        }//end switch
    }

    /// <summary>
    /// Matching is by substring in a fixed order, so a name containing both "attack" and "hit"
    /// plays attack. A name matching none leaves the current animation running.
    /// </summary>
    public void Action(string name)
    {
        if (name.Contains("attack"))
        {
            anim.Play(attack);
        }
        else if (name.Contains("skill1"))
        {
            anim.Play(skill1);
        }
        else if (name.Contains("skill2"))
        {
            anim.Play(skill2);
        }
        else if (name.Contains("eva"))
        {
            anim.Play(eva);
        }
        else if (name.Contains("hit"))
        {
            anim.Play(hit);
        }
    }
}
