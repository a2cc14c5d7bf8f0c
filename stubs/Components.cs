// Stand-in for the Unity engine (a host that is not rebuilt) and the packages src/ imports (UI,
// TextMeshPro, post-processing): events, sound, animation, camera, rendering and UI components,
// holding their state; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Host-facing: a blank clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    /// <summary>The speaker stand-in: every Play and PlayOneShot prints a line naming the clip and the volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Pause is called, even for a clip that is not looping. In
            // Unity it turns false when such a clip ends.
            isPlaying = true;
            Debug.Log($"sound: play {clip?.name} at {volume:0.00}");
        }

        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Debug.Log($"sound: one-shot {clip?.name} at {volume:0.00}");
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        readonly List<(string trigger, string method, float delay)> clipEvents = new List<(string, string, float)>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v;

        public void SetTrigger(string name)
        {
            // A trigger set here stays true in the parameters. In Unity, a trigger is cleared once
            // a transition consumes it.
            parameters[name] = true;
            foreach (var e in clipEvents.Where(e => e.trigger == name))
                Engine.AddTimer(null, e.delay, () => { if (this && isActiveAndEnabled) gameObject.SendMessage(e.method); });
        }

        /// <summary>Host-facing: after SetTrigger(trigger), method is sent to this object after delay seconds, as a clip's event.</summary>
        public void AddClipEvent(string trigger, string method, float delay) => clipEvents.Add((trigger, method, delay));
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }

        public static Camera main => Engine.Live().Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var v) ? v : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; } = new Material();
    }

    public class MeshRenderer : Renderer { }

    public static class Shader
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; }
        public void Stop() => isStopped = true;
    }

    public class Sprite : Object { }

    public class GraphicsBuffer { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// The draw calls do nothing here, whereas Unity draws these shapes in the editor's scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();

        /// <summary>A copy whose listeners on copied objects point at the copies.</summary>
        internal UnityEventBase CloneWith(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.calls = calls.Select(d => d.Target is Object o && remap(o) is var t && !ReferenceEquals(t, o)
                ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>Host-facing: a click reaches onClick only when the button and every CanvasGroup above it are interactable.</summary>
        public void Click()
        {
            if (!isActiveAndEnabled || !interactable) return;
            for (var t = transform; t is not null; t = t.parent)
                if (t.gameObject.GetComponent<CanvasGroup>() is CanvasGroup g && !g.interactable) return;
            onClick.Invoke();
        }
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }
        float _value;
        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => _value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings { }

    public class ColorParameter
    {
        public Color value = Color.white;
    }

    public class ColorGrading : PostProcessEffectSettings
    {
        public ColorParameter colorFilter = new ColorParameter();
    }

    public class PostProcessProfile
    {
        readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings =>
            (outSetting = settings.OfType<T>().FirstOrDefault()) != null;

        /// <summary>Host-facing: adds an override to the profile.</summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            var s = new T();
            settings.Add(s);
            return s;
        }
    }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile { get; set; } = new PostProcessProfile();
    }
}

namespace UnityEngine.Video
{
    /// <summary>Placeholder: files import the namespace and take nothing from it.</summary>
    public class VideoPlayer : Behaviour { }
}

namespace UnityEngine.Playables
{
    /// <summary>Placeholder: files import the namespace and take nothing from it.</summary>
    public class PlayableDirector : Behaviour { }
}
