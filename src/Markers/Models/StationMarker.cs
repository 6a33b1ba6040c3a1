/*
 * A marker tied to a StationInstance, built through the base constructor with default colors and
 * scale 1, with MarkerType set to Default.
 */
using System;
using Survival.Models;
using UnityEngine;

namespace Markers.Models
{
    public class StationMarker : Marker
    {
        public StationInstance Instance;
        
        public StationMarker(string uid,string icon, Vector3 position, float drawDistance,
            bool less, bool isAlwaysVisible, bool isPulse, Action onClick, StationInstance instance) : base(uid, icon, position,drawDistance,less,isAlwaysVisible,isPulse,onClick)
        {
            Instance = instance;
            MarkerType = Marker.Type.Default;
        }
    }
}
