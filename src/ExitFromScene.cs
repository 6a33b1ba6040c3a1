/*
 * Opens the back-to-raft popup along two paths: the player entering this object's trigger, or the
 * boat view running its callback. Both paths need Enabled(true) and a player far from the world
 * origin. Only the direct trigger path also needs a player record and a finished tutorial.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Markers.Models;
using Markers.Signals;
using Quests;
using Survival.Components;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class ExitFromScene : MonoBehaviour
{
    [Inject] private WindowsController _windows;
    [Inject] private PlayerManager _player;
    [Inject] private MovementController _movement;
    [Inject] private TutorialManager _tutorial;
    
    private OpenSignal<BackToRaftPopupManager> _openSignal;
    private BoatView _boat;
    private bool _pause;
    private bool _isEnabled;

    private void Start()
    {
        _openSignal = _windows.Window<BackToRaftPopupManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (!TutorDone()) return;

            // Positions closer than 330 to the origin are ignored; a player at (200, 0, 200),
            // about 283 away, gets no popup.
            if(_movement.GetPosition().magnitude < 330) return;
            
            OpenWindow();
        }
    }

    private void OpenWindow()
    {
        if (!_isEnabled) return;
        
        // Fetches the signal here if Start has not set it yet.
        if (_openSignal == null)  Start();

        if (_openSignal == null) return;

        // Fires only when the windows controller reports exactly one open window.
        if (_windows.OpenWindows() == 1)
        {
            _openSignal.Fire();
        }
    }

    public void SetBoat(BoatView boat)
    {
        _boat = boat;
        _boat.Listen(OnEnterBoat);
    }

    private void OnEnterBoat()
    {
        // The boat path uses a threshold of 300 rather than 330 and skips the tutorial check.
        if(gameObject.activeSelf && _boat!=null)
            if(_movement.GetPosition().magnitude > 300) OpenWindow();
    }

    public void Enabled(bool enable)
    {
        _isEnabled = enable;
    }

    private bool TutorDone()
    {
        return _player.GetPlayerJson() != null && _tutorial.GetJson().IsTutorialDone;
    }
}
