/*
 * Declares the matchmaking modes, stored as a byte, with FillRoom as 0.
 */
using UnityEngine;

#region abstract
public enum MatchmakingMode : byte {FillRoom = 0, SerialMatching, RandomMatching }
#endregion
