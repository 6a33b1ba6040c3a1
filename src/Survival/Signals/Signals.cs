using System;
using Survival.Components;
using Survival.Models;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
    /// <summary>A special item (Uid) was picked up; it does not go into the containers.</summary>
    public class AddSpecialItem : Signal<string, AddSpecialItem> { }

    /// <summary>A pickable was taken; the argument is its GameObject's instance id.</summary>
    public class GetPickable : Signal<int, GetPickable> { }

    /// <summary>Asks the Pickup activity to take this pickable, walking to it first when far.</summary>
    public class DoPickup : Signal<PickableComponent, DoPickup> { }

    /// <summary>Walks the player to the target until within the distance, then calls back.
    /// Arguments: target, stop distance, pause before the call back, call back.</summary>
    public class AutoMove : Signal<Transform, float, float, Action, AutoMove> { }

    /// <summary>Opens the station the component belongs to.</summary>
    public class OpenStation : Signal<UIStationComponent, OpenStation> { }

    /// <summary>True while the player is in the water.</summary>
    public class Swimming : Signal<bool, Swimming> { }

    /// <summary>A tutorial step (by name) was done.</summary>
    public class TutorialStepDone : Signal<string, TutorialStepDone> { }

    /// <summary>Puts the count of the item (Uid) into the player's containers.</summary>
    public class AddItem : Signal<string, int, AddItem> { }

    /// <summary>A recipe was chosen on the station screen.</summary>
    public class StationRecipeSelect : Signal<StationRecipe, StationRecipeSelect> { }

    /// <summary>The chosen recipe of the station screen was dropped.</summary>
    public class StationRecipeReset : Signal<StationRecipeReset> { }

    /// <summary>The screen the player sees changed.</summary>
    public class ScreenStateChange : Signal<ScreenState, ScreenStateChange> { }

    /// <summary>Switches the advertising into its test mode and back.</summary>
    public class TestAdvSwitch : Signal<bool, TestAdvSwitch> { }

    /// <summary>Turns the player to look at the point within the given seconds.</summary>
    public class PlayerLookAt : Signal<Vector3, float, PlayerLookAt> { }

    /// <summary>True hides the belt bar of the HUD, false shows it again.</summary>
    public class HideBeltBar : Signal<bool, HideBeltBar> { }
}
