// Stands in for Unity's Input System: an .inputactions asset read from its JSON, and actions that
// read the keys the host holds down.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
    }

    public class InputActionAsset
    {
        private readonly List<InputAction> actions = new List<InputAction>();

        /// <summary>
        /// Reads the maps' actions and their bindings: plain key bindings, and composites whose
        /// parts follow them.
        /// </summary>
        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            using var document = JsonDocument.Parse(json);
            foreach (JsonElement map in document.RootElement.GetProperty("maps").EnumerateArray())
            {
                foreach (JsonElement action in map.GetProperty("actions").EnumerateArray())
                {
                    asset.actions.Add(new InputAction(action.GetProperty("name").GetString()));
                }
                foreach (JsonElement binding in map.GetProperty("bindings").EnumerateArray())
                {
                    InputAction action = asset.FindAction(binding.GetProperty("action").GetString());
                    bool part = binding.TryGetProperty("isPartOfComposite", out JsonElement p) && p.GetBoolean();
                    if (!part)
                    {
                        action.bindings.Add(new List<(string, string)>());
                    }
                    string path = binding.GetProperty("path").GetString();
                    bool composite = binding.TryGetProperty("isComposite", out JsonElement c) && c.GetBoolean();
                    if (!composite)
                    {
                        action.bindings[action.bindings.Count - 1].Add((part ? binding.GetProperty("name").GetString() : "", path.Substring(path.LastIndexOf('/') + 1)));
                    }
                }
            }
            return asset;
        }

        public InputAction FindAction(string actionNameOrId)
        {
            return actions.Find(a => a.name == actionNameOrId);
        }
    }

    public class InputAction
    {
        /// <summary>
        /// Each binding as its parts (part name, key); a plain binding has one unnamed part.
        /// </summary>
        internal readonly List<List<(string part, string key)>> bindings = new List<List<(string, string)>>();

        internal InputAction(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// 1 while a bound key is held; a composite gives positive minus negative. The binding of
        /// the largest magnitude wins.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            float value = 0;
            foreach (var binding in bindings)
            {
                float sum = 0;
                foreach (var (part, key) in binding)
                {
                    float held = Engine.keys.Contains(key) ? 1 : 0;
                    sum += part == "negative" ? -held : held;
                }
                if (Math.Abs(sum) > Math.Abs(value))
                {
                    value = sum;
                }
            }
            return (TValue)(object)value;
        }
    }
}
