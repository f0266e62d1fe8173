/*
 * Grid pathfinding on a width by height map with 1-based coordinates, using PassTable for terrain
 * and the actor list for occupancy. AStar finds a shortest four-neighbour path inside a square
 * window around the start, and BFS lists every cell reachable within a step budget. FindPath makes
 * actors on the target cell passable for A*, trims the path to the movement budget, and falls back
 * to the BFS cell nearest the target. FindClosetPoint uses BFS to pick a free cell near a point.
 * All distances are Manhattan.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

// 算法将完全不依赖模型的朝向，只需要连续点之间方向连接即可
namespace battle
{
    //用来算目标附近位置
    public class BattleAStar
    {
        //找距离指定点tx,ty附近的一个可通过的点,返回目标点
        public bool FindClosetPoint(int x, int y, ref int tx, ref int ty)
        {
            // Checks BFS rings at steps 1 to 4 around (tx, ty) and, in the first ring holding any
            // reachable cell, picks the one nearest (x, y). On success tx and ty are overwritten;
            // on failure they stay unchanged and false is returned. e.g. if the closest free cells
            // are two steps from the target, ring 1 is empty and a ring-2 cell is chosen.
            int quare = 4;
            //循环取目标点附近的空地点
            Path p = BFS(tx, ty, quare);
            Node minNode = null; // 离他最近的点
            for (int n = 1; n <= quare; n++)
            {
                foreach (Node node in p.nodes)
                {
                    if (node.pass && node.step == n)
                    {
                        // The strict comparison keeps the earlier node in array order when two
                        // cells are equally near (x, y).
                        if (minNode == null || Distance(minNode.x, minNode.y, x, y) > Distance(node.x, node.y, x, y))
                        {
                            minNode = node;
                        }
                    }
                }
                if (minNode != null)
                {
                    tx = minNode.x;
                    ty = minNode.y;
                    return true;
                }
            }
            return false;
        }

        public List<Node> FindPath(int step, int x, int y, int tx, int ty)
        {
            //找距离目标步数最近的位置
            List<GameActor> wantPassActors = FindActor(tx, ty);
            List<bool> oldPassable = new List<bool>();
            for (int i = 0; i < wantPassActors.Count; i++)
            {
                oldPassable.Add(wantPassActors[i].passable);
                wantPassActors[i].passable = true;
            }
            List<Node> nodes = AStar(x, y, tx, ty);
            for (int i = 0; i < wantPassActors.Count; i++)
            {
                wantPassActors[i].passable = oldPassable[i];
            }

            if (nodes != null)
            {
                // The last node is the target cell itself and is dropped so the mover stops beside
                // it: [start, a, b, target] becomes [start, a, b].
                nodes.RemoveAt(nodes.Count - 1);
            }

            int dis = Distance(x, y, tx, ty);
            // 几步能走过去了
            if (nodes != null && nodes.Count > step + 1)
            {
                // A path longer than the budget is cut to the start plus step moves: step 3 with 6
                // nodes returns the first 4.
                return nodes.GetRange(0, step + 1);
            }
            else if (nodes != null && nodes.Count >= 2)
            {
                // A whole path of 2 or more nodes already fits within the budget.
                return nodes;
            }

            //计算可走路径
            int mind = dis;
            // Reached when A* found no path inside its window or the trimmed path has fewer than 2
            // nodes. e.g. a battler next to a target on a blocked cell gets [start], finds no
            // reachable cell nearer than 1, and receives an empty list.
            Path p = BFS(x, y, step);
            Node minNode = null; // 离他最近的点
            for (int i = 0; i < 2 * (p.step) + 1; i++)
            {
                for (int j = 0; j < 2 * (p.step) + 1; j++)
                {
                    Node n = p.nodes[i, j];
                    if (n.pass)
                    {
                        if (n.parent != null)
                        {
                            int td = Distance(n.x, n.y, tx, ty);
                            int ad = Distance(n.x, n.y, x, y);
                            int minad = ad;
                            if (minNode != null)
                            {
                                minad = Distance(minNode.x, minNode.y, x, y);
                            }
                            // Only strictly closer cells qualify at first, since minad equals ad
                            // with no pick yet. Ties with the current best then go to the cell
                            // nearer the start.
                            if (td < mind || (td == mind && ad < minad))
                            {
                                mind = td;
                                minNode = p.nodes[i, j];
                            }
                        }
                    }
                }
            }

            if (minNode != null)
            {
                List<Node> path = new List<Node>();
                Node node = minNode;
                while (node != null)
                {
                    path.Add(node);
                    node = node.parent;
                }
                path.Reverse();
                return path;
            }

            return new List<Node>();
        }

        /// <summary>
        /// A linear scan of the open list for the lowest F; the earliest node wins ties.
        /// </summary>
        Node FindFNode(List<Node> nodes)
        {
            Node minn = null;
            foreach (Node n in nodes)
            {
                if (minn == null || minn.F > n.F)
                {
                    minn = n;
                }
            }
            return minn;
        }

        /// <summary>
        /// The window is a (2 * dis + 1) square centred on the start, so a detour leaving it cannot
        /// be found and null is returned. e.g. start (2,2) and target (4,3) give dis 3 and a 7 by 7
        /// window over x and y from -1 to 5; cells off the map fail Pass.
        /// </summary>
        public List<Node> AStar(int x, int y, int tx, int ty)
        {
            int dis = Distance(x, y, tx, ty);
            Node[,] nodes = new Node[dis * 2 + 1, dis * 2 + 1];
            for (int i = 0; i < dis * 2 + 1; i++)
            {
                for (int j = 0; j < dis * 2 + 1; j++)
                {
                    Node node = new Node();
                    // Grid index i maps to coordinate i - dis + x, so nodes[dis, dis] is the start
                    // cell.
                    node.x = i - dis + x;
                    node.y = j - dis + y;
                    node.cx = i;
                    node.cy = j;
                    node.H = Distance(node.x, node.y, tx, ty); // 当前点到目标点的距离
                    node.pass = Pass(node.x, node.y);
                    nodes[i, j] = node;
                }
            }

            List<Node> open = new List<Node>();
            List<Node> close = new List<Node>();
            open.Add(nodes[dis, dis]);
            while (open.Count > 0)
            {
                Node n = FindFNode(open);
                open.Remove(n);
                close.Add(n);
                // Stopping when the target is closed leaves it as the last closed node, which the
                // check after the loop relies on.
                if (n.x == tx && n.y == ty)
                {
                    break;
                }

                int i = n.cx;
                int j = n.cy;
                // For each of the four neighbours, impassable or closed cells are skipped. A new
                // cell gets this node as parent with step + 1, and a cell already open is
                // re-parented only when this route is shorter.
                if (i - 1 >= 0)
                {
                    Node child = nodes[i - 1, j];
                    if (child.pass && !close.Contains(child))
                    {
                        int new_step = n.step + 1;
                        if (!open.Contains(child))
                        {
                            child.parent = n;
                            child.step = new_step;
                            open.Add(child);
                        }
                        else
                        {
                            if (new_step < child.step)
                            {
                                child.parent = n;
                                child.step = new_step;
                            }
                        }
                    }
                }
                if (j - 1 >= 0)
                {
                    Node child = nodes[i, j - 1];
                    if (child.pass && !close.Contains(child))
                    {
                        int new_step = n.step + 1;
                        if (!open.Contains(child))
                        {
                            child.parent = n;
                            child.step = new_step;
                            open.Add(child);
                        }
                        else
                        {
                            if (new_step < child.step)
                            {
                                child.parent = n;
                                child.step = new_step;
                            }
                        }
                    }
                }
                if (i + 1 < dis * 2 + 1)
                {
                    Node child = nodes[i + 1, j];
                    if (child.pass && !close.Contains(child))
                    {
                        int new_step = n.step + 1;
                        if (!open.Contains(child))
                        {
                            child.parent = n;
                            child.step = new_step;
                            open.Add(child);
                        }
                        else
                        {
                            if (new_step < child.step)
                            {
                                child.parent = n;
                                child.step = new_step;
                            }
                        }
                    }
                }
                if (j + 1 < dis * 2 + 1)
                {
                    Node child = nodes[i, j + 1];
                    if (child.pass && !close.Contains(child))
                    {
                        int new_step = n.step + 1;
                        if (!open.Contains(child))
                        {
                            child.parent = n;
                            child.step = new_step;
                            open.Add(child);
                        }
                        else
                        {
                            if (new_step < child.step)
                            {
                                child.parent = n;
                                child.step = new_step;
                            }
                        }
                    }
                }
            }

            // If open ran empty instead, the last closed node is not the target and null is
            // returned.
            if (close.Count > 0 && close[close.Count - 1].x == tx && close[close.Count - 1].y == ty)
            {
                List<Node> path = new List<Node>();
                Node node = close[close.Count - 1];
                while (node != null)
                {
                    path.Add(node);
                    node = node.parent;
                }
                path.Reverse();
                return path;
            }
            return null;
        }

        /// <summary>
        /// 当操作坐标归一化到 -dis ~ +dis 且x,y>=0时
        /// 有此计算公式可以得出节点所在位置  位置的作用是设置节点间的关系。
        /// </summary>
        public Path BFS(int x, int y, int step)
        {

            // Builds a (2 * step + 1) square. A cell starts passable only if Pass allows it and it
            // lies within Manhattan step of the centre; step 2 gives a 5 by 5 grid with 13 diamond
            // cells.
            Node[,] nodes = new Node[step * 2 + 1, step * 2 + 1];
            for (int i = 0; i < step * 2 + 1; i++)
            {
                for (int j = 0; j < step * 2 + 1; j++)
                {
                    Node node = new Node();
                    node.x = (int)(i - step + x);
                    node.y = (int)(j - step + y);
                    node.cx = i;
                    node.cy = j;
                    node.pass = (Pass(node.x, node.y) && Math.Abs(i - step) + Math.Abs(j - step) <= step);
                    nodes[i, j] = node;
                }
            }

            // Despite its name this list is a FIFO queue. The close flag queues each cell once,
            // and breadth-first order gives every cell its fewest steps from the centre.
            List<Node> close = new List<Node>();
            close.Add(nodes[step, step]);
            nodes[step, step].close = true;
            while (close.Count > 0)
            {
                Node n = close[0];
                close.RemoveAt(0);
                int i = n.cx;
                int j = n.cy;
                if (i - 1 >= 0)
                {
                    Node child = nodes[i - 1, j];
                    if (child.pass && !child.close)
                    {
                        child.parent = n;
                        child.step = n.step + 1;
                        child.close = true;
                        close.Add(child);
                    }
                }
                if (j - 1 >= 0)
                {
                    Node child = nodes[i, j - 1];
                    if (child.pass && !child.close)
                    {
                        child.parent = n;
                        child.step = n.step + 1;
                        child.close = true;
                        close.Add(child);
                    }
                }
                if (i + 1 < step * 2 + 1)
                {
                    Node child = nodes[i + 1, j];
                    if (child.pass && !child.close)
                    {
                        child.parent = n;
                        child.step = n.step + 1;
                        child.close = true;
                        close.Add(child);
                    }
                }
                if (j + 1 < step * 2 + 1)
                {
                    Node child = nodes[i, j + 1];
                    if (child.pass && !child.close)
                    {
                        child.parent = n;
                        child.step = n.step + 1;
                        child.close = true;
                        close.Add(child);
                    }
                }
            }
            // Cells beyond the budget or with step 0 become impassable, removing unreached cells
            // and the centre. Only cells reachable in 1 to step moves keep pass; a cell 2 away
            // that needs a 4-step detour drops out when step is 3.
            for (int i = 0; i < step * 2 + 1; i++)
            {
                for (int j = 0; j < step * 2 + 1; j++)
                {
                    if (nodes[i, j].step > step || nodes[i, j].step == 0)
                    {
                        nodes[i, j].pass = false;
                    }
                }
            }
            // Callers rely on step to bound their loops over nodes with 2 * step + 1.
            return new Path { x = x, y = y, step = step, nodes = nodes };
        }

        /// <summary>
        /// Every actor on the cell is returned, so stacked actors all count.
        /// </summary>
        public List<GameActor> FindActor(int x, int y)
        {
            List<GameActor> actors = new List<GameActor>();
            foreach (var actor in _actors)
            {
                if (actor.x == x && actor.y == y)
                {
                    actors.Add(actor);
                }
            }
            return actors;
        }

        public bool Pass(int x, int y)
        {
            // The coordinate check runs first to keep the index in range. PassTable is laid out by
            // x then y: with height 10, cell (3,4) reads index 2 * 10 + 3 = 23. A zero entry
            // blocks the cell, and so does any actor on it that is not passable.
            if (IsValidCoord(x, y) && PassTable[(x - 1) * this.height + (y - 1)] != 0)
            {
                //遍历Actor检查是否占用位置
                List<GameActor> actors = FindActor(x, y);
                foreach (var actor in actors)
                {
                    if (!actor.passable) return false;
                }
                return true;
            }
            return false;
        }

        public bool IsValidCoord(int x, int y)
        {
            // Coordinates run from 1 to width and 1 to height inclusive.
            if (x >= 1 && x <= width && y >= 1 && y <= height)
            {
                return true;
            }
            return false;
        }

        public int[] PassTable;
        public BattleAStar()
        {

        }

        public List<GameActor> _actors;
        public int width;
        public int height;
        public List<GameActor> actors
        {
            get { return _actors; }
        }

        public static int Distance(GameBattler a, GameBattler b)
        {
            return (Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y));
        }

        public static int Distance(int x, int y, int tx, int ty)
        {
            return (Math.Abs(x - tx) + Math.Abs(y - ty));
        }
    };
}
