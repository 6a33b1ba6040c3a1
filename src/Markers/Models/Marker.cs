/*
 * Holds the data for one HUD marker: id, icon, world position, draw distance, colors, pulse, scale
 * and click callbacks. Five constructors set different combinations of these. Less, OnClick and
 * OnClickWithUID are readonly, so only the constructor chosen sets them, and each constructor
 * takes at most one of the two callbacks. Fields that no constructor sets, such as SupportUid,
 * WithArrow, ArrowSize and Hide, keep their defaults until assigned. NewRomb starts as an empty
 * string.
 */
using System;
using UnityEngine;

namespace Markers.Models
{
    public class Marker
    {
        public string Uid;
        public string SupportUid;
        public string Icon;
        public Vector3 Position;
        public float DrawDistance;
        public readonly bool Less;
        public bool IsAlwaysVisible;
        public readonly Action OnClick;
        public readonly Action<string> OnClickWithUID;
        public Color IconColor;
        public Color CircleColor;
        public bool IsPulse;
        public float Scale;
        public string NewRomb = string.Empty; 
        public bool IsAlwaysSelect;
        public bool WithArrow;
        public float ArrowSize;
        public bool Hide;
        /// <summary>
        /// Holds Default, the zero value of the enum, until assigned.
        /// </summary>
        public Type MarkerType;

        public Marker(string uid, string icon, Vector3 position, float drawDistance,
            bool less = false, bool isAlwaysVisible = false, bool isPulse = false, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            OnClick = onClick;
            Less = less;
            IsAlwaysVisible = isAlwaysVisible;
            // The only constructor that picks default colors: an orange circle of RGB (1, 0.565,
            // 0) and a white icon.
            CircleColor = new Color(1f, 0.5647059f, 0f);
            IconColor = Color.white;
            IsPulse = isPulse;
            Scale = 1f;
        }
        
        /// <summary>
        /// Explicit colors, with the pulse, less and always-visible flags all optional.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor,
            Color circleColor, bool isPulse = false, bool less = false, bool isAlwaysVisible = false, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = onClick;
            OnClickWithUID = null;
            IsAlwaysVisible = isAlwaysVisible;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = 1f;
        }
        /// <summary>
        /// Takes a scale, but always sets Less and IsAlwaysVisible to false.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor,
            Color circleColor, bool isPulse = false, float scale = 1f, Action onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = false;
            IsAlwaysVisible = false;
            OnClick = onClick;
            OnClickWithUID = null;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = scale;
        }
        
        /// <summary>
        /// Has no draw distance parameter: it is fixed at 0.1 and the marker never pulses.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, Color iconColor, Color circleColor, Action onClick = null, float scale = 1f)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = 0.1f;
            Less = false;
            IsAlwaysVisible = false;
            OnClick = onClick;
            OnClickWithUID = null;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = false;
            Scale = scale;
        }
        
        /// <summary>
        /// The only constructor whose click callback receives a string; OnClick stays null.
        /// </summary>
        public Marker(string uid, string icon, Vector3 position, float drawDistance, Color iconColor,
            Color circleColor, bool isPulse = false, bool less = false, Action<string> onClick = null)
        {
            Uid = uid;
            Icon = icon;
            Position = position;
            DrawDistance = drawDistance;
            Less = less;
            OnClick = null;
            OnClickWithUID = onClick;
            IsAlwaysVisible = false;
            IconColor = iconColor;
            CircleColor = circleColor;
            IsPulse = isPulse;
            Scale = 1f;
        }

        public enum Type
        {
            Default,
            Bubble
        }
    }
}
