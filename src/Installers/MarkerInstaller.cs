/*
 * Creates one map marker per drop container, announces it through the listen signal and keeps it
 * in a list so its position can be looked up later. Each container's OnDestroy handler unlistens
 * its marker and removes it from the list. As a result, indices returned by GetMarkerIndex shift
 * as containers disappear. Initialize does nothing.
 */
using System.Collections.Generic;
using Markers.Models;
using Markers.Signals;
using Survival.Components;
using UnityEngine;
using Zenject;
using Object = System.Object;

namespace Installers
{
    public class MarkerInstaller : IInitializable
    {

        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly OnPickupDropContainer _onPickupDropContainer;

        public MarkerInstaller(ListenMarker listenMarker, UnlistenMarker unlistenMarker, OnPickupDropContainer onPickupDropContainer)
        {
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _onPickupDropContainer = onPickupDropContainer;
        }


        public void Initialize()
        {
        }

        public void CreateMarkers(List<DropContainerComponent> pickables, bool tutorial)
        {
            int dotLimit = tutorial ? 7 : 5; //необходимая близость до ящика, для отображении маркера
            
            for (int i = 0; i < pickables.Count; i++)
            {
                var gameObject = pickables[i].gameObject;
                // Copying i into a local gives each pickup lambda its own index; capturing the
                // for-loop variable would make every callback see pickables.Count.
                var index = i;

                // The uid is the game object's instance ID as text, which GetMarkerIndex matches
                // against.
                var marker = new Marker(
                    gameObject.GetInstanceID().ToString(),
                    "icon_loot_01",
                    gameObject.transform.position + Vector3.up * 0.5f,
                    dotLimit,
                    new Color(0.15294118f, 0.654902f, 0.019607844f, 1.0f),
                    new Color(0.15294118f, 0.654902f, 0.019607844f, 1.0f),
                    false,
                    true,
                    false,
                    () => { _onPickupDropContainer.Fire(pickables[index]); });


                if(tutorial)
                {
                    marker.WithArrow = true;
                    // Tutorial support uids are numbered from one, so the first container gets
                    // TutorialDrop1.
                    marker.SupportUid = "TutorialDrop" + (i + 1);
                }

                _listenMarker.Fire(marker);

                _markers.Add(marker);


                // The handler captures this iteration's marker, so destroying a container removes
                // only its own marker.
                pickables[i].OnDestroy += () =>
                {
                    _unlistenMarker.Fire(marker);
                    _markers.Remove(marker);
                };
            }
        }

        /// <summary>
        /// Returns -1 when no marker has this container's uid. Otherwise returns the marker's
        /// current list position, which drops as earlier markers are removed.
        /// </summary>
        public int GetMarkerIndex(DropContainerComponent drop)
        {
            if (_markers == null) return -1;

            var marker = _markers.Find(x => x.Uid == drop.gameObject.GetInstanceID().ToString());
            if(marker == null) return -1;
            return _markers.IndexOf(marker);
        }

        private readonly List<Marker> _markers = new List<Marker>();

        private void Dispose()
        {
            for (int i = 0; i < _markers.Count; i++)
            {
                _unlistenMarker.Fire(_markers[i]);
            }
        }


    
    }
}
