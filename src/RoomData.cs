/*
 * Plain data for one room: name, user count and cap, lock flag, id.
 */
using UnityEngine;

public class RoomData
{
 public string name = string.Empty;
 public int user_cnt;
 public int user_max = 8;
 public bool isLock;
 public int id;
}
