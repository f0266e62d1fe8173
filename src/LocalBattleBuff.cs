/*
 * Groups four public fields into one mutable record with no behavior.
 */
using System;
using UnityEngine;

public class LocalBattleBuff
{
    public int tablenum;
    public String type;
    public float value;
    public int turn;
}
