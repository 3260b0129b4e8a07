/*
 * Declares global-namespace enums and interfaces shared across scripts. They cover controller and
 * player-state kinds, contracts for clickable objects, right-click and inventory-drag handling,
 * and the pProp list.
 */
using UnityEngine.EventSystems;

public enum ControllerType
{
    PlayerController, AiController
}

public interface IClickable
{
    void OnClick();
    string ObjectName { get; }
    int ObjectID { get; }
    bool IsDynamic { get; }
}

public interface ICustomPointerHandler
{
    /// <summary>
    /// Receives the PointerEventData that Unity's event system passes in, which gives the handler
    /// the pointer position and button.
    /// </summary>
    void OnRightClick(PointerEventData ped);
}

public interface IDraggableInventory
{
    void OnBeginDragTile();
    void OnDragTile();
    void OnEndDragTile();
}

public enum PlayerState
{
    Login, OpenSpace, Docked, Options, ChatBox
}

public enum pProp
{
    ImageID,
    InheritVelocity,
    ParticleFade,
    Main_Duration,
    Main_StartLifetime,
    Main_StartSize,
    Main_StartSpeed,
    Main_MaxParticles,
    Main_GravityModifier,
    Main_StartColor,
    Main_RandomSeed,
    Emission_Rate,
    Shape_Angle,
    Shape_Radius,
    Shape_Arc,
    Shape_Rotation,
    Trail_Lifetime,
    Trail_Width,
    Trail_Ratio,
}
