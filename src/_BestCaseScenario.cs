/*
 * Declares shared enums and serializable structs for states, axes and inspector settings, with no
 * behaviour of their own.
 */
using UnityEngine;

public enum eNATHANSTATE
{
    eILDE,
    eWALKING
}

public enum eCLOWNANIMSTATE
{
    eIDLE,
    eWALKING,
    eSCREAMER,
    eCRAWLING,
    eLOOKING,
    eCROUCHING,
    eDANCING
}

public enum LightShaftsShadowmapMode { Dynamic, Static };

public enum eDOORSTATE
{
    CLOSED,
    OPENED,
    CLOSING,
    OPENING,
    SMASHING
}

public enum eAXIS
{
    eAXEX,
    eAXEY,
    eAXEZ
}

/// <summary>
/// Serializable lets Unity save these fields and edit them inside any component that holds one.
/// </summary>
[System.Serializable]
public struct CustomHatchRotation
{
    public float InitialAngle;
    public float FinalAngle;
}

[System.Serializable]
public struct KitchenHatches
{
    public Transform MeshTransform;
    public bool isCustom;
    public CustomHatchRotation CustomRotation;

    public eAXIS Axis;
}

[System.Serializable]
public struct eBCS_LVL
{
    public float BCS_Frequence;
    public float BCS_SpawnTime;
    public BestCaseScenario[] BCS_List;
    public bool isActive;
}

enum eSIMONSTATE
{
    eSHOWSEQUENCE,
    eWAITFORANSWER,
    eWIN,
    eLOOSE
}

enum eCLOWNTRAVEL
{
    WAIT,
    POP,
    DOOR,
    DESK,
    WASHROOM
}

[System.Serializable]
public enum eSIMONTOUCHBUTTON
{
    /// <summary>
    /// Values start at 1, so this enum's default value of 0 matches none of the named buttons.
    /// </summary>
    eRED = 1,
    eYELLOW = 2,
    eGREEN = 3,
    eBLUE = 4
}

[System.Serializable]
public struct sBGMMANAGER
{
    public AudioClip clip;
    public int RoomID;
}

//--Event CandleChest
[System.Serializable]
public struct CANDLE_CHEST_ACTIVATION
{
    public int chestID;
    public int value;
}

class EmptyMarker
{
}
