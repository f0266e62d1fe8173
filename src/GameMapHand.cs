/*
 * Drives a turn-based grid battle map for touch play. It tracks one selected battler (target), an
 * action step (no pending choice, choosing a path, or choosing a skill cell) and the overlays that
 * show them. Update runs queued actions first; only when the queue is empty and Judge reports no
 * game over does it hand the frame to battler controllers on other camps' turns, or to touch input
 * on the local group's turn. OnTouch turns a tap into a grid cell and, depending on the step,
 * selects a battler, walks the BFS path or casts the selected skill, optionally snapping to the
 * nearest reachable or castable cell. ActionOnce runs after live actions finish and moves
 * selection to the camp's next ready battler or passes the turn. Path, range and arrow overlays
 * live under child objects that are destroyed and rebuilt on every redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using battle;
using System.Linq;

public abstract class GameMapHand : GameMap
{
    protected bool _gameOver = false;

    private GameBattler _selectedTarget;

    /// <summary>
    /// Matches a group by the local player's name and falls back to the first group when none
    /// matches.
    /// </summary>
    public virtual Group LocalPlayerGroup
    {
        get
        {
            foreach (var g in groups)
            {
                if (g.name == GamePlayer.LocalPlayer.name)
                {
                    return g;
                }
            }
            return groups[0];
        }
    }

    /// <summary>
    /// In this class it is just an alias of target; GameMapHand2 gives it its own battler.
    /// </summary>
    public virtual GameBattler action_target
    {
        get { return target; }
        set { target = value; }
    }

    public virtual GameBattler target
    {
        get { return _selectedTarget; }
        // Every assignment, even of the same battler, resets the step and drops the path and both
        // overlays, then swaps the controller select hooks. Clearing to null also hides the action
        // panel.
        set
        {
            _actionStep = ActionStep.eAS_None;
            _path = null;
            ClearPath();
            ClearRange();
            if (_selectedTarget != null)
            {
                _selectedTarget.controller.OnDeselect();
            }
            _selectedTarget = value;
            if(_selectedTarget != null)
            {
                _selectedTarget.controller.OnSelect();
            }
            else
            {
                UIPanelAction.Instance.gameObject.SetActive(false);
            }
        }
    }

    [HideInInspector]
    public List<int> items;

    #region
    public delegate void Event_SelectSkill(Skill skill);
    public Event_SelectSkill onSelectSkill;
    public Event_SelectSkill onUnSelectSkill;
    #endregion

    protected GameMapHand()
    {

    }

    public virtual void OnExitMap()
    {

    }

    /// <summary>
    /// In AI mode every battler gets AI. Otherwise only the local group gets a fresh
    /// PlayerController and the rest get AI. Actors that are not GameBattler are skipped.
    /// </summary>
    protected void UpdatePlayerController()
    {
        foreach (GameActor actor in aStar._actors)
        {
            GameBattler bt = actor as GameBattler;

            if (bt != null)
            {
                if (GameMap.IsAIControl)
                {
                    bt.BindAI();
                }
                else
                {
                    if (bt.group == LocalPlayerGroup)
                    {
                        PlayerController controller = new PlayerController();
                        controller.Bind(bt);
                    }
                    else
                    {
                        bt.BindAI();
                    }
                }
            }
        }
    }

    #region
    public virtual void SetAIControl(bool ai)
    {
        IsAIControl = ai;

        UpdatePlayerController(); //ai mode

        // Switching to AI on the local turn while nothing is playing picks a battler at once, so
        // the AI has one to drive on the next Update.
        if (ai && PlayCamp == LocalPlayerGroup.id && !IsPlayAction())
        {
            target = SelectTarget();
        }
    }
    #endregion

    #region

    /// <summary>
    /// Scans the actor list once, starting at current and wrapping with modulo: with 5 actors and
    /// current at index 3, it checks 3, 4, 0, 1, 2. It selects the first battler of PlayCamp, other
    /// than current, whose action has not ended. On another camp's turn nothing happens.
    /// </summary>
    public void ChangeCard(GameBattler current)
    {
        if (PlayCamp != LocalPlayerGroup.id)
        {
            return;
        }

        int start = 0;
        if (current != null)
        {
            start = aStar._actors.IndexOf(current);
        }
        for (int i = start; i < start + aStar._actors.Count; ++i)
        {
            GameBattler bt = aStar._actors[i % aStar._actors.Count] as GameBattler;
            if(bt != current && !bt.actionEnd && bt.group.id == PlayCamp)
            {
                target = bt;
                break;
            }
        }
    }

    /// <summary>
    /// Uses the same wrapped scan as ChangeCard, but the current target itself qualifies and the
    /// battler must still have hp above 0. An unknown target (IndexOf gives -1) restarts the scan
    /// at 0. A null result means the camp has no battler left to act, which ActionOnce reads as the
    /// end of its turn.
    /// </summary>
    protected GameBattler SelectTarget()
    {
        GameBattler current_bt = target;
        int start = 0;
        if (current_bt != null)
        {
            start = aStar._actors.IndexOf(current_bt);
        }
        if (start == -1)
        {
            start = 0;
        }
        for (int i = start; i < start + aStar._actors.Count; ++i)
        {
            GameBattler bt = aStar._actors[i % aStar._actors.Count] as GameBattler;
            if (bt.group.id == PlayCamp && !bt.actionEnd && bt.hp > 0)
            {
                return bt;
            }
        }
        return null;
    }
    #endregion

    #region

    /// <summary>
    /// Subclasses can override this; a true result stops Update before any controller or input
    /// runs.
    /// </summary>
    public virtual bool Judge()
    {
        return _gameOver;
    }
    #endregion

    #region
    public override void Start()
    {
        base.Start();

        UIEventListener.Get(UIPanelBattler.Instance.BtnChangeCard.gameObject).onClick = OnClickChangeCard;
    }

    /// <summary>
    /// Taps over UI are ignored, and only a single finger counts. The position is stored on Began,
    /// and OnTouch fires on Ended only if the finger moved less than client_touch_valid_length, so
    /// drags are not taps. With a limit of 20, a touch from (100, 100) to (110, 105) moves about
    /// 11.2 and counts.
    /// </summary>
    protected void ProcessInput()
    {
        if (UICamera.hoveredObject != null)
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if ((touchStartPosition - Input.GetTouch(0).position).magnitude < DataSet.world.client_touch_valid_length)
                {
                    OnTouch(Input.GetTouch(0).position);
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touchStartPosition = Input.GetTouch(0).position;
            }
        }
    }

    private Vector2 touchStartPosition;

    /// <summary>
    /// Set by OnPlayActionEnd and consumed by the next idle Update, which runs ActionOnce exactly
    /// once.
    /// </summary>
    protected bool _notify_action_once = false;

    private Vector3 touchStartPos;

    public override void Update()
    {
        UpdateActions();
        if (actions.Count == 0)
        {
            bool judge = Judge();
            // Judge may itself queue actions, so the count is checked again before anything else
            // runs.
            if(judge || actions.Count > 0)
            {
                return;
            }

            if(_notify_action_once)
            {
                _notify_action_once = false;
                ActionOnce();
            }
            else
            {
                // On another camp's turn, the selected battler's controller acts until its action
                // ends; then ActionOnce picks the next battler or passes the turn.
                if (PlayCamp != LocalPlayerGroup.id)
                {
                    if (target != null && !target.actionEnd)
                    {
                        target.controller.OnUpdate();
                    }
                    else
                    {
                        ActionOnce();
                    }
                }
                else
                {
                    // On the local turn, the selected battler's controller still updates (it may
                    // be AI-bound), and touch input is read in the same frame.
                    if (target != null && target.group.id == PlayCamp)
                    {
                        Controller c = target.controller;
                        if (c != null && !target.actionEnd)
                        {
                            target.controller.OnUpdate();
                        }
                    }
                    ProcessInput();
                }
            }
        }
    }

    /// <summary>
    /// Counts the battlers of group id with hp above 0; ActionOnce uses this to skip wiped-out
    /// groups.
    /// </summary>
    private int GroupAliveBattlerCount(int id)
    {
        int count = 0;
        foreach (GameActor a in aStar._actors)
        {
            GameBattler bt = a as GameBattler;
            if (bt != null)
            {
                if (bt.group.id == id && bt.hp > 0)
                {
                    ++count;
                }
            }

        }
        return count;
    }

    private void ActionOnce()
    {
        if (!_gameOver)
        {
            if (target == null || target.actionEnd)
            {
                target = SelectTarget();
            }
            // No ready battler is left, so the turn passes. Group ids are treated as 1-based and
            // wrap: with 2 groups, (1 % 2) + 1 = 2 and (2 % 2) + 1 = 1. Groups with no living
            // battler are skipped.
            if (target == null)
            {
                int next_id = PlayCamp;
                do
                {
                    next_id = (next_id % groups.Count) + 1;
                }
                while (GroupAliveBattlerCount(next_id) == 0);
                ActionChangeTun(next_id);
            }
        }
    }

    protected override void OnPlayActionEnd(battle.Action ac)
    {
        base.OnPlayActionEnd(ac);
        // Actions played as video do not set the flag, so ActionOnce only follows live actions.
        if (!IsPlayVideo)
        {
            _notify_action_once = true;
        }
    }

    /// <summary>
    /// The raycast reaches 1000 units, and hits outside the grid are ignored. SetTargetPos moves
    /// the marker on every valid tap, before the step decides what the tap means.
    /// </summary>
    public void OnTouch(Vector2 position)
    {
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1000))
        {
            int x, y;
            GetGridCoord(hit.point, out x, out y);
            if (!aStar.IsValidCoord(x, y))
            {
                return;
            }
            // cache keeps the battler that was selected before the tap, because the target setter
            // below can change target; moves and attacks are issued for cache.
            GameBattler cache = target;
            SetTargetPos(x, y);
            // With no pending step, tapping any battler only selects it.
            if (_actionStep == ActionStep.eAS_None)
            {
                List<GameActor> actors1 = aStar.FindActor(x, y);
                foreach (GameActor actor in actors1)
                {
                    GameBattler bt = actor as GameBattler;
                    if (bt != null)
                    {
                        target = bt;
                        return;
                    }
                }
            }

            Debug.Log("action Step " + _actionStep);
            if (PlayCamp == LocalPlayerGroup.id)
            {
                if (target != null && target.group == LocalPlayerGroup)
                {
                    if (_actionStep == ActionStep.eAS_SelectPath || _actionStep == ActionStep.eAS_None)
                    {
                        List<GameActor> actors = aStar.FindActor(x, y);
                        foreach (GameActor actor in actors)
                        {
                            GameBattler bt = actor as GameBattler;
                            // Tapping another battler casts the selected skill on that cell if it
                            // hits anyone there; otherwise it selects that battler.
                            if (bt != null && bt != target)
                            {
                                List<GameBattler> targets = target.GetSkillTargetBattlers(x, y, _selectedSkill);

                                if (targets.Count > 0)
                                {
                                    AttackImplement(cache, x, y, _selectedSkill);
                                }
                                else
                                {
                                    target = bt;
                                }
                                return;
                            }
                        }

                        // When an area is shown and the option is on, the tap snaps to the
                        // passable path node nearest to it in ground distance.
                        int touchX = x;
                        int touchY = y;
                        //移动辅助
                        if (_path != null && DataSet.world.client_touch_closet_move)
                        {
                            GetMoveClosetOffset(hit.point.x, hit.point.z, ref touchX, ref touchY);
                        }

                        // The battler moves only onto a passable node and only if cache can move.
                        // Parent links run from the tapped node back to the start, so the list is
                        // reversed into start-to-end order before it is converted to directions.
                        if (_path != null && _path.GetNode(touchX,touchY) != null && _path.GetNode(touchX, touchY).pass && cache.can_move)
                        {
                            Node end = _path.GetNode(touchX, touchY);

                            List<Node> stepToEnd = new List<Node>();
                            for (; end != null; end = end.parent)
                            {
                                stepToEnd.Add(end);
                            }
                            stepToEnd.Reverse();

                            MoveImplement(cache, GameBattler.GetMoveDirList(stepToEnd));
                        }
                        // Any other tap in these steps, including one off the path, ends here
                        // without changing the selection.
                        return;
                    }
                }

                // In the skill step, the tapped cell, optionally snapped to the nearest castable
                // cell, previews the area in yellow, and the skill is cast if any battler is
                // affected.
                if (_actionStep == ActionStep.eAS_SelectTarget && target.skill_can_use(_selectedSkill))
                {
                    int touchX = x;
                    int touchY = y;
                    if (DataSet.world.client_touch_closet_skill)
                    {
                        GetSkillClosestOffset(ref touchX, ref touchY);
                    }

                    ShowRange(target.GetSkillTargetList(touchX, touchY, _selectedSkill));
                    List<GameBattler> targets = target.GetSkillTargetBattlers(touchX, touchY, _selectedSkill);

                    if (targets.Count > 0)
                    {
                        AttackImplement(cache, touchX, touchY, _selectedSkill);
                    }
                    else
                    {
                        //如果有技能但无效
                        int dist = BattleAStar.Distance(target.x, target.y, x, y);
                        // Distance is measured to the raw tapped cell, not the snapped one. A tap
                        // beyond the skill's reach drops the skill, and a tap on another battler
                        // selects it.
                        if (!_selectedSkill.is_in_distance(dist))
                        {
                            UnSelectSkill();
                        }

                        List<GameActor> actors = aStar.FindActor(x, y);
                        foreach (GameActor actor in actors)
                        {
                            GameBattler bt = actor as GameBattler;
                            if (bt != null && bt != target)
                            {
                                target = bt;
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares world positions with height zeroed, by squared distance, against the centre of the
    /// tapped cell; on a tie, the node found first is kept. Blocked nodes are never chosen.
    /// </summary>
    void GetMoveClosetOffset(float hitx, float hity, ref int x, ref int y)
    {
        Vector3 hitwords = GetPosition(x, y);
        hitwords.y = 0;
        Position minclost = null;

        Node[,] nodes = _path.nodes;
        int width = nodes.GetLength(0);
        int height = nodes.GetLength(1);
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++) 
            {
                Node node = nodes[i, j];
                if (!node.pass)
                {
                    continue;
                }
                Vector3 pos = GetPosition(node.x, node.y);
                pos.y = 0;
                Position posx = new Position();
                posx.x = node.x;
                posx.y = node.y;
                if (minclost != null)
                {
                    Vector3 posmin = GetPosition(minclost.x, minclost.y);
                    posmin.y = 0;
                    if ((posmin - hitwords).sqrMagnitude > (pos - hitwords).sqrMagnitude)
                    {
                        minclost = posx;
                    }
                }
                else
                {
                    minclost = posx;
                }
            }
        }
        x = minclost.x;
        y = minclost.y;
    }

    
    /// <summary>
    /// 吸附到最近的攻击位置
    /// </summary>
    void GetSkillClosestOffset(ref int x, ref int y)
    {
        Vector3 hitwords = GetPosition(x, y);
        hitwords.y = 0;
        int distmax = _selectedSkill.distance_max();
        Position minclost = null;

        // Candidates are cells whose Manhattan distance from target lies between distance_min and
        // distance_max. With min 1 and max 2 that is 4 + 8 = 12 cells, excluding the target's own
        // cell. The candidate nearest the tap on the ground plane wins.
        for (int i = -distmax; i <= distmax; i++)
        {
            for (int j = -distmax; j <= distmax; j++) 
            {
                int dist = Math.Abs(i) + Math.Abs(j);
                if (dist <= distmax && dist >= _selectedSkill.distance_min()) //用技能
                {
                    int gx = i + target.x;
                    int gy = j + target.y;
                    Vector3 pos = GetPosition(gx, gy);
                    pos.y = 0;
                    Position posx = new Position();
                    posx.x = gx;
                    posx.y = gy;
                    if (minclost != null)
                    {
                        Vector3 posmin = GetPosition(minclost.x, minclost.y);
                        posmin.y = 0;
                        if ((posmin - hitwords).sqrMagnitude > (pos - hitwords).sqrMagnitude)
                        {
                            minclost = posx;
                        }
                    }
                    else
                    {
                        minclost = posx;
                    }
                }
            }
        }
        x = minclost.x;
        y = minclost.y;
    }

    /// <summary>
    /// None means no pending choice, SelectPath means the move area is shown, and SelectTarget
    /// means a skill is waiting for a cell.
    /// </summary>
    protected enum ActionStep
    {
        eAS_None = 0,
        eAS_SelectPath,
        eAS_SelectTarget
    }

    protected ActionStep _actionStep;

    /// <summary>
    /// Holds the last BFS result. ClearPath and the target setter null it, so OnTouch moves a
    /// battler only while an area is shown.
    /// </summary>
    protected Path _path;

    private Skill _selectedSkill;

    public Skill selectedSkill
    {
        get { return _selectedSkill; }
    }

    private List<Position> _skillTargets;

    /// <summary>
    /// The callback fires only if a skill was selected; it receives the skill that was
    /// unselected.
    /// </summary>
    public void UnSelectSkill()
    {
        // The field is cleared before the callback runs, so a handler already sees no selected
        // skill.
        Skill skill = _selectedSkill;

        _selectedSkill = null;
        _actionStep = ActionStep.eAS_None;
        ClearPath();
        ClearRange();

        if (skill != null && onUnSelectSkill != null)
        {
            onUnSelectSkill(skill);
        }
    }

    /// <summary>
    /// Returns 0 when nothing happened, 1 when waiting for a target cell, and 2 when the skill was
    /// cast at once. The skill is stored even when 0 is returned. Skills whose target() is 2, 3 or
    /// 4 are cast on the battler's own cell without asking for a cell.
    /// </summary>
    public int OnSelectSkill(Skill skill)
    {
        _selectedSkill = skill;

        if (target != null && !target.actionEnd && PlayCamp == LocalPlayerGroup.id)
        {
            if (target.skill_can_use(skill))
            {
                //无目标技能  默认释放
                if (_selectedSkill.target() == 2 || _selectedSkill.target() == 3 || _selectedSkill.target() == 4)
                {
                    _actionStep = ActionStep.eAS_None;
                    ClearRange();
                    ClearPath();
                    AttackImplement(target, target.x, target.y, _selectedSkill);
                    return 2;
                }
                ShowTarget(target, _selectedSkill);

                //有目标，默认显示
                int touchX = target.x;
                int touchY = target.y;
                // The default preview is snapped from the battler's own cell to the nearest
                // castable cell. skill1 gets no yellow area, matching ShowTarget, which draws no
                // red ring for it either.
                GetSkillClosestOffset(ref touchX, ref touchY);
                if (target.skill1() != _selectedSkill)
                    ShowRange(target.GetSkillTargetList(touchX, touchY, _selectedSkill));

                _actionStep = ActionStep.eAS_SelectTarget;
                return 1;
            }
            else
            {
                _actionStep = ActionStep.eAS_None;
                ClearRange();
                ClearPath();
            }
        }
        return 0;
    }

    public void OnMove()
    {
        if (target != null)
        {
            if (target.can_move && target.group.id == PlayCamp)
            {
                ClearRange();

                _actionStep = ActionStep.eAS_SelectPath;
                // BFS is limited to movement() steps from the battler's cell.
                _path = aStar.BFS(target.x, target.y, target.movement());

                ShowPath(_path);
            }
        }
    }

    public void OnWait()
    {
        if (target != null && !target.actionEnd && target.group.id == PlayCamp)
        {
            WaitImplement(target);
            ClearPath();
            ClearRange();
        }
    }

    public void OnBack()
    {
        // Back is allowed only after this battler has moved (_moveEnd) and before its action ends.
        if (target != null && !target.actionEnd && target.group.id== PlayCamp && target._moveEnd)
        {
            BackImplement(target);
        }
    }
    #endregion

    void OnClickChangeCard(GameObject go)
    {
        ChangeCard(target);
    }
    #region

    /// <summary>
    /// These methods are virtual so subclasses can reroute them; the base forwards each call
    /// straight to the battler.
    /// </summary>
    protected virtual void AttackImplement(GameBattler attacker, int x, int y, Skill skill)
    {
        attacker.Attack(x, y, skill);
    }

    protected virtual void MoveImplement(GameBattler attakcer, int[] path)
    {
        attakcer.Move(path);
    }

    protected virtual void WaitImplement(GameBattler battler)
    {
        battler.Wait();
    }

    protected virtual void BackImplement(GameBattler battler)
    {
        battler.Back();
    }

    //移动箭头
    public GameObject PrefabMeshLeft;

    public GameObject PrefabMeshRight;

    public GameObject PrefabMeshUp;

    public GameObject PrefabMeshArrow;

    private GameObject ArrowRoot;

    Node last_end = null;
    GameObject arrowObject = null;

    public GameObject GirdPrefab;

    /// <summary>
    /// Destroys and rebuilds ArrowRoot on each call. It walks parent links back from end and
    /// reverses them; with fewer than 2 nodes there is no move and null is returned. The returned
    /// object is the last piece placed, which is the arrowhead.
    /// </summary>
    GameObject ConstructNodes(Node end)
    {
        Destroy(ArrowRoot);
        ArrowRoot = new GameObject("ArrowRoot");
        ArrowRoot.transform.parent = transform;
        ArrowRoot.transform.localPosition = Vector3.zero;
        ArrowRoot.transform.localRotation = Quaternion.identity;
        List<Node> stepToEnd = new List<Node>();
        for (; end != null; end = end.parent)
        {
            stepToEnd.Add(end);
        }
        stepToEnd.Reverse();
        Debug.Log(string.Format("count {0}", stepToEnd.Count));
        if (stepToEnd.Count < 2)
        {
            return null;
        }

        GameObject returnarrow = null;
        Node prenode = stepToEnd[0];
        for (int i = 1; i < stepToEnd.Count; ++i)
        {
            Node current = stepToEnd[i];
            Node next = (i + 1) < stepToEnd.Count ? stepToEnd[i + 1] : null;

            Vector3 pos = GetPosition(current.x, current.y);
            Vector3 preos = GetPosition(prenode.x, prenode.y);

            GameObject arrow = null;

            if (next != null)
            {
                Vector3 nextos = GetPosition(next.x, next.y);
                // The sign of the y component of the cross product of the outgoing and incoming
                // steps gives the turn direction; values within ±0.2 count as straight. This picks
                // the left, right or straight piece, and the last node gets the arrowhead instead.
                Vector3 dir = Vector3.Cross(nextos - pos, pos - preos);
                if (dir.y < -0.2f)
                {
                    arrow = PrefabMeshRight;
                }
                else if (dir.y > 0.2f)
                {
                    arrow = PrefabMeshLeft;
                }
                else
                {
                    arrow = PrefabMeshUp;
                }
            }
            else
            {
                arrow = PrefabMeshArrow;
            }

            if (arrow != null)
            {
                GameObject gp = (GameObject)GameObject.Instantiate(arrow);
                gp.transform.parent = ArrowRoot.transform;
                Vector3 stov = pos;
                stov.y += 0.05f;
                gp.transform.localPosition = stov;

                // Facing follows the incoming step: +x turns 90°, -x turns -90°, -y turns 180°,
                // and +y keeps 0°. The mesh is then laid flat with -90° on x and turned another
                // 180° on y.
                if (current.x > prenode.x)
                {
                    gp.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
                }
                else if (current.x < prenode.x)
                {
                    gp.transform.rotation = Quaternion.AngleAxis(-90, Vector3.up);
                }
                else if (current.y < prenode.y)
                {
                    gp.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
                }
                Vector3 eular = gp.transform.rotation.eulerAngles;
                gp.transform.rotation = Quaternion.Euler(new Vector3(-90, eular.y + 180, eular.z));

                returnarrow = gp;
            }
            prenode = current;
        }
        return returnarrow;
    }

    /// <summary>
    /// The first call builds the arrow; later calls rebuild it only when the grid cell under nowPos
    /// differs from last_end. When the first build yields null, last_end stays null, so the next
    /// call tries again.
    /// </summary>
    void UpdateArrow(Node end, Vector3 nowPos)
    {
        if (last_end == null)
        {
            arrowObject = ConstructNodes(end);
            if (arrowObject == null)
            {
                return;
            }
            last_end = end;
        }
        else
        {
            //防止出界
            if (arrowObject == null)
            {
                return;
            }

            int gridx;
            int gridy;
            GetGridCoord(nowPos, out gridx, out gridy);

            if (last_end.x == gridx && last_end.y == gridy)
            {
                return;
            }
            last_end = end;
            arrowObject = ConstructNodes(end);
        }
    }

    /// <summary>
    /// Resetting last_end forces UpdateArrow to rebuild on its next call.
    /// </summary>
    private void ClearArrow()
    {
        last_end = null;
        Destroy(ArrowRoot);
    }

    #endregion

    #region

    private GameObject PathRoot;

    private GameObject RangeRoot;

    /// <summary>
    /// ClearPath nulls _path, so the parameter is stored again afterwards. The node array is a
    /// (2·step + 1) square centred on the start, and only passable cells within Manhattan distance
    /// step get a blue tile. With step 2, that is a 5×5 array holding a 13-cell diamond.
    /// </summary>
    public void ShowPath(Path path)
    {
        ClearPath();
        _path = path;
        PathRoot = new GameObject("PathRoot");
        PathRoot.transform.parent = gameObject.transform;
        PathRoot.transform.localPosition = Vector3.zero;
        PathRoot.transform.localRotation = Quaternion.identity;

        for (int i = 0; i < _path.step * 2 + 1; i++)
        {
            for (int j = 0; j < _path.step * 2 + 1; j++)
            {
                if (Mathf.Abs(i - _path.step) + Mathf.Abs(j - _path.step) <= _path.step && _path.nodes[i, j].pass)
                {
                    Node node = _path.nodes[i, j];
                    GameObject go = (GameObject)GameObject.Instantiate(GirdPrefab);
                    go.transform.parent = PathRoot.transform;

                    Vector3 offset = GetPosition(node.x, node.y);
                    offset.y += 0.05f;
                    go.transform.localPosition = offset;

                    go.GetComponent<Renderer>().material.color = node.pass ? new Color(0, 0, 1, 0.5f) : new Color(1, 0, 0, 0.8f);
                }
            }
        }
    }

    /// <summary>
    /// Applies only to the local group's own movable battler on its turn. If skill1 is usable,
    /// OnSelectSkill flags its targets and sets SelectTarget, so the step is set back to
    /// SelectPath; because ShowTarget keeps PathRoot for skill1, the blue move area stays.
    /// </summary>
    public void ShowPath(GameBattler bt)
    {
        if (bt.can_move && LocalPlayerGroup == bt.group && PlayCamp == LocalPlayerGroup.id)
        {
            _actionStep = ActionStep.eAS_SelectPath;
            _path = aStar.BFS(bt.x, bt.y, bt.movement());
            ShowPath(_path);
            if (bt.skill_can_use(bt.skill1()))
            {
                OnSelectSkill(bt.skill1()); //在此执行判断 显示攻击位置
                _actionStep = ActionStep.eAS_SelectPath;
            }
        }
    }

    public void ClearPath()
    {
        _path = null;

        if (PathRoot != null)
        {
            GameObject.Destroy(PathRoot);
            PathRoot = null;
        }

        // Target flags from ShowTarget are hidden here too, so every path clear also removes them.
        foreach (GameActor actor in aStar.actors)
        {
            GameBattler bt = actor as GameBattler;
            if (bt != null)
            {
                bt.hideTargetFlag();
            }
        }
    }

    /// <summary>
    /// For any skill other than skill1, PathRoot is replaced by red tiles on the ring between
    /// distance_min and distance_max; for skill1 the move tiles stay. In both cases, battlers on
    /// the ring that the selected target can use the skill on are flagged, passing true for
    /// non-enemies. Min 2 and max 3 give 8 + 12 = 20 ring cells.
    /// </summary>
    public void ShowTarget(GameBattler battler, Skill skill)
    {
        int range = skill.distance_max();

        bool isNotActiveSkill = skill != battler.skill1();

        if (isNotActiveSkill)
        {

            ClearPath();
            PathRoot = new GameObject("PathRoot");

            PathRoot.transform.parent = gameObject.transform;
            PathRoot.transform.localPosition = Vector3.zero;
            PathRoot.transform.localRotation = Quaternion.identity;
        }

        for (int x = -range; x <= range; x++)
        {
            for (int y = -range; y <= range; y++)
            {
                int gx = battler.x + x;
                int gy = battler.y + y;
                int dist = Mathf.Abs(x) + Mathf.Abs(y);
                if (dist <= skill.distance_max() && dist >= skill.distance_min())
                {
                    if (isNotActiveSkill)
                    {

                        GameObject go = (GameObject)GameObject.Instantiate(GirdPrefab);
                        go.transform.parent = PathRoot.transform;
                        Vector3 offset = GetPosition(gx, gy);
                        offset.y += 0.05f;
                        go.transform.localPosition = offset;

                        go.GetComponent<Renderer>().material.color = new Color(1, 0, 0, 0.8f);
                    }

                    GameBattler bt = Find<GameBattler>(gx, gy);
                    if (bt != null && target.skill_can_use(skill, bt))
                    {
                        bt.showTargetFlag(!target.IsEnemy(bt));
                    }
                }
            }
        }
    }

    public void ClearRange()
    {
        if (RangeRoot != null)
        {
            GameObject.Destroy(RangeRoot);
            RangeRoot = null;
        }
    }

    /// <summary>
    /// Yellow tiles sit 0.1 above the cell, higher than the 0.05 used by path and ring tiles.
    /// </summary>
    public void ShowRange(List<Position> targetList)
    {
        ClearRange();
        RangeRoot = new GameObject("RangeRoot");

        RangeRoot.transform.parent = gameObject.transform;
        RangeRoot.transform.localPosition = Vector3.zero;
        RangeRoot.transform.localRotation = Quaternion.identity;

        for (int i = 0; i < targetList.Count; ++i)
        {
            int gx = targetList[i].x;
            int gy = targetList[i].y;
            GameObject go = (GameObject)GameObject.Instantiate(GirdPrefab);
            go.transform.parent = RangeRoot.transform;
            Vector3 offset = GetPosition(gx, gy);
            offset.y += 0.1f;
            go.transform.localPosition = offset;
            go.GetComponent<Renderer>().material.color = new Color(1, 1, 0, 0.8f);
        }
    }

    public void SetTargetPos(int x,int y)
    {
        // Shows the battler marker when any actor stands on the cell and the plain marker
        // otherwise; both markers are moved to the cell.
        bool playerPos = (aStar.FindActor(x, y).Count > 0);
        Vector3 v = GetPosition(x, y);
        Level.Instance.targetObject.SetActive(!playerPos);
        Level.Instance.playerTargetObject.SetActive(playerPos);
        Level.Instance.targetObject.transform.position = v;
        Level.Instance.playerTargetObject.transform.position = v;
    }
    #endregion
}
