using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using InteractableInterface.StandartView;
using Survival.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace Host
{
    /// <summary>
    /// Starts the Game scene with the save folder given as the first argument (without one, the
    /// stand-in's default persistent folder), then reads input lines from stdin and runs a frame
    /// after each:
    ///   key down|up KEYCODE, axis NAME VALUE, mouse X Y, pointer down|drag|up|click OBJECT X Y [DX DY],
    ///   pause, resume, seed N, wait SECONDS, quit.
    /// The application quits at "quit", at the end of the input or when the Game scene has gone,
    /// logging where the player is.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var context = GameScene.Start(args.Length > 0 ? args[0] : null);
            string line;
            while (SceneManager.GetActiveScene().name == "Game" && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                switch (words[0])
                {
                    case "key":
                        KeyCode key;
                        if (!Enum.TryParse(words[2], out key))
                        {
                            Debug.LogWarning("no game key " + words[2]);
                            break;
                        }
                        if (words[1] == "down") Input.PressKey(key); else Input.ReleaseKey(key);
                        break;
                    case "axis":
                        Input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), Number(words[words.Length - 1]));
                        break;
                    case "mouse":
                        Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                        break;
                    case "pointer":
                        Pointer(words);
                        break;
                    case "seed":
                        UnityEngine.Random.InitState((int)Number(words[1]));
                        break;
                    case "pause":
                    case "resume":
                        Engine.Pause(words[0] == "pause");
                        break;
                    case "wait":
                        Wait(Number(words[1]));
                        continue;
                    default:
                        Debug.LogWarning("unknown input: " + line);
                        break;
                }
                Engine.Step();
            }
            var player = GameObject.Find("Player");
            if (player != null)
            {
                Debug.Log("player at " + player.transform.position + " facing " + Mathf.RoundToInt(player.transform.eulerAngles.y)
                    + ", dublons " + context.Container.Resolve<PlayerManager>().GetPlayerJson().Dublon);
            }
            else
            {
                Debug.Log("scene " + SceneManager.GetActiveScene().name + " loaded");
            }
            Engine.Quit();
        }

        /// <summary>Runs frames for that much game time, taking the same real time.</summary>
        private static void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            for (var frames = 1; frames * 0.02f <= seconds + 1e-4f && SceneManager.GetActiveScene().name == "Game"; frames++)
            {
                Engine.Step();
                var ahead = (int)(frames * 20 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
        }

        /// <summary>
        /// The active HUD marker of that uid (or uid kind: "island"), else the active object of
        /// that name or path (first/child/...; a part may be a child's index).
        /// </summary>
        private static GameObject Target(string name)
        {
            var marker = UnityEngine.Object.FindObjectsOfType<InteractableComponentMarker>().FirstOrDefault(m => m.Uid == name || m.Uid?.StartsWith(name + ".") == true);
            if (marker != null)
            {
                return marker.gameObject;
            }
            var path = name.Split('/');
            var target = GameObject.Find(path[0])?.transform;
            int index;
            foreach (var part in path.Skip(1))
            {
                target = target == null ? null : int.TryParse(part, out index) && index < target.childCount ? target.GetChild(index) : target.Find(part);
            }
            return target?.gameObject;
        }

        public static void Pointer(string[] words)
        {
            var target = Target(words[2]);
            if (target == null)
            {
                Debug.LogWarning("no object " + words[2]);
                return;
            }
            var data = new PointerEventData(EventSystem.current)
            {
                position = new Vector2(Number(words[3]), Number(words[4])),
                delta = words.Length > 6 ? new Vector2(Number(words[5]), Number(words[6])) : Vector2.zero
            };
            switch (words[1])
            {
                case "down":
                    ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
                    break;
                case "drag":
                    ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
                    break;
                case "click":
                    ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
                    break;
                default:
                    ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
                    ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
                    break;
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
