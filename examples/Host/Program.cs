using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Starts the Game scene with the save folder given as the first argument (without one, the
    /// stand-in's default persistent folder), then reads input lines from stdin and runs a frame
    /// after each:
    ///   key down|up KEYCODE, axis NAME VALUE, mouse X Y, pointer down|drag|up OBJECT X Y [DX DY],
    ///   wait SECONDS, quit.
    /// The application quits at "quit" or at the end of the input, logging where the player is.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            GameScene.Start(args.Length > 0 ? args[0] : null);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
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
                        Input.SetAxis(words[1], Number(words[2]));
                        break;
                    case "mouse":
                        Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                        break;
                    case "pointer":
                        Pointer(words);
                        break;
                    case "wait":
                        Engine.Run(Number(words[1]));
                        continue;
                    default:
                        Debug.LogWarning("unknown input: " + line);
                        break;
                }
                Engine.Step();
            }
            Debug.Log("player at " + GameObject.Find("Player").transform.position);
            Engine.Quit();
        }

        public static void Pointer(string[] words)
        {
            var target = GameObject.Find(words[2]);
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
