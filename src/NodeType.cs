/*
 * Declares the NodeType values Station, Tunnel, Finish and CollidingNode. The line data stores
 * them by number, so new values go last.
 */
using UnityEngine;


public enum NodeType { Station, Tunnel, Finish, CollidingNode }
