/*
 * Builds union battle record rows from arena logs with the newest log at the top. Each log from
 * the end of the list gets a row 100 units lower than the one before, starting at y = 210, and is
 * shown through RecordInfoUnion.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnionRecordPanel : FlyRecordPanel
{
    public override List<CallRecord> CreateRecordList(List<GameArenaLog> logs)
    {
        //搜索到的list
        int count = logs.Count;
        for (int i = 0; i < count; i++)
        {
            CallRecord match = NGUITools.AddChild(father, son).GetComponent<CallRecord>();

            match.transform.localPosition = new Vector3(0, 210 - 100 * i, 0);

            // Reads from the end: row 0 shows logs[count - 1], row 1 shows logs[count - 2], and so
            // on.
            GameArenaLog info = logs[count - i - 1];

            match.RecordInfoUnion(info);

            // Rows are appended to the inherited RecordObj list, which is also the return value.
            RecordObj.Add(match);
        }

        return RecordObj;
    }
}
