/*
 * Declares the NodeType values Station, Tunnel and Finish.
 */
using UnityEngine;


public enum NodeType { Station, Tunnel, Finish }
