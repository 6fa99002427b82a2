/*
 * Enums for how a game is joined, the player kind, which player, team sex and team country.
 * JoinType is internal.
 */
using UnityEngine;

internal enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
}

public enum PlayerType
{
    Computer,
    Human,
}

public enum PlayerName
{
    None,
    First,
    Second,
}

public enum TeamSexType
{
    Male,
    Female,
}

public enum TeamCountry
{
    Canada,
    China,
    Denmark,
    France,
    Germany,
    Japan,
    Norway,
    Russia,
    Sweden,
    Switzerland,
    UK,
    USA,

}
