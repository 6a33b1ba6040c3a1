using System.Collections.Generic;
using DamageSystem.Interfaces;
using Installers;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DamageSystem
{
    /// <summary>
    /// The hit and death side of an enemy (Mortal derives from it): a hit plays its sound, the
    /// dead body becomes a drop container of type Enemy holding Loot, with a marker, and picking
    /// it up removes it.
    /// </summary>
    public class DamageView : MonoBehaviour, IDamageView
    {
        [SerializeField] private AudioClip _hitSound;
        [Inject] private DropContainerManager _dropContainerManager;
        [Inject] private MarkerInstaller _markerInstaller;
        [Inject] private TutorialStepDone _stepDone;

        /// <summary>
        /// Uid of the drop container (its items) the body becomes.
        /// </summary>
        public string Loot;

        public Transform ViewDamage
        {
            get { return transform; }
        }

        protected void OnDamage()
        {
            var audioSource = GetComponent<AudioSource>();
            if (audioSource != null && _hitSound != null)
            {
                audioSource.PlayOneShot(_hitSound);
            }
        }

        /// <summary>
        /// Stops taking damage, reports the kill as the step "UidKilled" (an enemy is named by its
        /// uid) and turns the body into loot that the player opens like a chest.
        /// </summary>
        protected void CreateMarkerForPickUp()
        {
            enabled = false;
            gameObject.layer = LayerMask.NameToLayer("DropContainer");

            var container = gameObject.AddComponent<DropContainerComponent>();
            container.Uid = Loot;
            container.Type = DropContainerManager.Container.ContainerType.Enemy;
            _dropContainerManager.CreateContainer(container);
            _markerInstaller.CreateMarkers(new List<DropContainerComponent> {container}, false);
            _stepDone.Fire(name + "Killed");
        }

        /// <summary>
        /// Removes the body (and its loot, when it became a container).
        /// </summary>
        protected void OnPickup()
        {
            var container = GetComponent<DropContainerComponent>();
            if (container != null)
            {
                _dropContainerManager.FullDestroy(container);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
