// Stand-in for the engine's UI, event, scene and video modules (not the engine): UI elements are
// plain state, pointer events come from EngineHost.Pointer, and the video player only keeps
// whether it is playing.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no data here; Unity's PointerEventData holds the pointer's position, button and hit
    /// object.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.EventSystems;

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class Text : Behaviour
    {
        public string text = string.Empty;

        public Color color = Color.white;

        public int fontSize = 14;
    }

    public sealed class RawImage : Behaviour
    {
        public Texture texture;

        public Material material;
    }

    /// <summary>A click invokes onClick while the button is interactable.</summary>
    public sealed class Button : Behaviour, IPointerClickHandler
    {
        public bool interactable = true;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (this.interactable)
            {
                this.onClick.Invoke();
            }
        }

        public sealed class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => this.listeners.Add(call);

            public void Invoke() => this.listeners.ForEach(call => call());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => EngineHost.PendingScene = sceneName;
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
    }

    public enum VideoRenderMode
    {
        MaterialOverride
    }

    public enum VideoAudioOutputMode
    {
        AudioSource
    }

    public sealed class VideoPlayer : Behaviour
    {
        public bool playOnAwake = true;

        public VideoClip clip;

        public VideoRenderMode renderMode;

        public Renderer targetMaterialRenderer;

        public string targetMaterialProperty;

        public VideoAudioOutputMode audioOutputMode;

        private AudioSource targetAudioSource;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// trackIndex is ignored, so one source serves every track; Unity keeps one per track.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) => this.targetAudioSource = source;

        public AudioSource GetTargetAudioSource(ushort trackIndex) => this.targetAudioSource;

        public void Play() => this.isPlaying = true;

        public void Pause() => this.isPlaying = false;
    }
}
