/*
 * Declares the game's shared enumerations: play mode, round status, node behaviour, rotation
 * direction, edge side, and the kinds of placed objects such as nodes, obstacles and
 * speed-changing lines.
 */
using EasyMessageSystem;
using IxviRa;
using GameAnalyticsSDK;

public enum GameMode
{
    LevelMode,
    ChallengeMode
}

public enum GameStatus
{
    StandBy,
    Playing,
    Fail,
    Win
}

public enum NodeType
{
    Common,
    Unstable,
    Snipe
}

public enum RotateDir
{
    Default,
    Clockwise,
    Anticlockwise
}

public enum EdgePosition
{
    Left,
    Right,
}

public enum ThirdObjType
{
    CommonNode1,
    CommonNode2,
    CommonNode3,
    UnstableNode,
    SnipeNode,
    Obstacle,
    Obstacle2,
    AccelerateLine,
    DecelerateLine,
    AccelerateBall,
}
