/*
 * Plays a video clip onto this object's material and toggles pause with the Jump button. Start
 * adds a VideoPlayer and an AudioSource and routes the video's first audio track to that source.
 * Update looks the VideoPlayer up again on each Jump press.
 */
using UnityEngine;
using UnityEngine.Video;

public class PlayMovieVP : MonoBehaviour
{
    public VideoClip videoClip;

    void Start()
    {
        VideoPlayer videoPlayer = gameObject.AddComponent<VideoPlayer>();
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();

        // With playOnAwake off, the first Jump press finds the player stopped and calls Play.
        videoPlayer.playOnAwake = false;

        videoPlayer.clip = videoClip;

        videoPlayer.renderMode = VideoRenderMode.MaterialOverride;

        videoPlayer.targetMaterialRenderer = GetComponent<Renderer>();
        // The video replaces the renderer's "_MainTex" texture, so the renderer's material needs
        // that property.
        videoPlayer.targetMaterialProperty = "_MainTex";

        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.SetTargetAudioSource(0, audioSource);
    }

    void Update()
    {
        // Pause video playback with space.
        if (Input.GetButtonDown("Jump"))
        {
            VideoPlayer videoPlayer = GetComponent<VideoPlayer>();
            if (videoPlayer.isPlaying)
                videoPlayer.Pause();
            else
                videoPlayer.Play();
        }
    }
}
