// Stand-in for the Unity engine's rendering, animation and UI types and for the packages that the
// scripts use (UI Toolkit, Input System, Localization, TextMeshPro, Cinemachine, URP, Tilemaps).
// Only the members that the scripts and the host call; written from those callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;

namespace UnityEngine
{
    public class Material
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;
    }

    public class SpriteRenderer : Behaviour
    {
        Material instance;
        public Material material => instance ??= new Material();
    }

    public class ParticleSystem : Component { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsTag(string tag) => state == tag;
    }

    /// <summary>A bool parameter plays the state that <see cref="states"/> names for it, "idle" otherwise; each state lasts one second.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> states = new Dictionary<string, string>();
        string state = "idle";
        float since;

        public void SetBool(string name, bool value)
        {
            string next = value && states.TryGetValue(name, out var named) ? named : "idle";
            if (next != state) { state = next; since = Time.time; }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { state = state, normalizedTime = Time.time - since };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() => listeners.ToList().ForEach(l => l());
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { public Events.UnityEvent onClick = new Events.UnityEvent(); }
    public class Image : Component { public float fillAmount = 1; }
}

namespace TMPro
{
    using UnityEngine;
    public class TextMeshProUGUI : Component
    {
        public string text;
        public RectTransform rectTransform => (RectTransform)transform;
    }
    public class TMP_Dropdown : Component { public int value; }
}

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }

    public class Style { public DisplayStyle display; }

    public class Scheduler
    {
        /// <summary>Runs the action on the next frame.</summary>
        public void Execute(Action action) => Engine.scheduled.Add(action);
    }

    public class VisualElement
    {
        public string name;
        public readonly List<VisualElement> children = new List<VisualElement>();
        public readonly Style style = new Style();
        public readonly Scheduler schedule = new Scheduler();

        public T Q<T>(string name) where T : VisualElement =>
            this is T self && this.name == name ? self : children.Select(c => c.Q<T>(name)).FirstOrDefault(c => c != null);
    }

    public class Button : VisualElement
    {
        public string text { get; set; }
        public event Action clicked;
        public void Click() => clicked?.Invoke();
    }

    /// <summary>A UXML file; its element names are C# types, their XML namespace the C# namespace.</summary>
    public class VisualTreeAsset
    {
        readonly string path;
        public VisualTreeAsset(string path) => this.path = path;

        public VisualElement CloneTree()
        {
            var root = new VisualElement();
            root.children.AddRange(XDocument.Load(Path.Combine(AppContext.BaseDirectory, path)).Root.Elements().Select(Build));
            return root;
        }

        static VisualElement Build(XElement x)
        {
            string typeName = (x.Name.NamespaceName == "" ? "" : x.Name.NamespaceName + ".") + x.Name.LocalName;
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null);
            var element = (VisualElement)Activator.CreateInstance(type);
            foreach (var attribute in x.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string member = attribute.Name.LocalName;
                type.GetField(member)?.SetValue(element, attribute.Value);
                type.GetProperty(member)?.SetValue(element, attribute.Value);
            }
            element.children.AddRange(x.Elements().Select(Build));
            return element;
        }
    }

    public class UIDocument : MonoBehaviour
    {
        public VisualTreeAsset visualTreeAsset;
        VisualElement root;
        public VisualElement rootVisualElement => root ??= visualTreeAsset.CloneTree();
    }

    public class UxmlElementAttribute : Attribute { }
    public class UxmlAttributeAttribute : Attribute { }

    public struct BindingId
    {
        readonly string id;
        BindingId(string id) => this.id = id;
        public static implicit operator BindingId(string id) => new BindingId(id);
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        readonly object value;
        public InputValue(object value) => this.value = value;
        public T Get<T>() => (T)value;
    }

    /// <summary>Sends each action as the message "On" + action name to the scripts of its object.</summary>
    public class PlayerInput : MonoBehaviour
    {
        public void Send(string action, object value = null) => gameObject.SendMessage("On" + action, new InputValue(value));
    }
}

namespace UnityEngine.Localization.Settings
{
    /// <summary>The string table: UI/Strings.json, a key to each text.</summary>
    public class LocalizedStringDatabase
    {
        Dictionary<string, string> table;
        public string GetLocalizedString(string key) =>
            (table ??= JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "UI/Strings.json"))))
                .TryGetValue(key, out var text) ? text : null;
    }

    public static class LocalizationSettings
    {
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
    }
}

namespace UnityEngine.Localization.Components { class NamespaceOnly { } }
namespace UnityEngine.LightTransport { class NamespaceOnly { } }
namespace Unity.Mathematics { class NamespaceOnly { } }

namespace Unity.Cinemachine
{
    public struct LensSettings { public float OrthographicSize; }
    public class CinemachineCamera : UnityEngine.MonoBehaviour { public LensSettings Lens; }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent { }
    public class ClampedFloatParameter { public float value; }

    public class VolumeProfile
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent => (component = components.OfType<T>().FirstOrDefault()) != null;
    }

    public class Volume : MonoBehaviour { public VolumeProfile profile = new VolumeProfile(); }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent { public ClampedFloatParameter intensity = new ClampedFloatParameter(); }
    public class ChromaticAberration : VolumeComponent { public ClampedFloatParameter intensity = new ClampedFloatParameter(); }
    public class Light2D : Behaviour { }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object { }

    public class Tilemap : Component
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        /// <summary>The cells that hold tiles; the max values are one past the last cell.</summary>
        public BoundsInt cellBounds => new BoundsInt
        {
            xMin = tiles.Keys.Min(c => c.x), xMax = tiles.Keys.Max(c => c.x) + 1,
            yMin = tiles.Keys.Min(c => c.y), yMax = tiles.Keys.Max(c => c.y) + 1,
        };

        public TileBase GetTile(Vector3Int position) => tiles.GetValueOrDefault(position);

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position); else tiles[position] = tile;
        }
    }
}
