/*
 * Plays an audio clip when a chosen NGUI or Unity event fires, with volume scaled by the game's
 * sound level. All instances share one static 2D AudioSource that survives scene loads. Delayed
 * sounds run as coroutines on the instance itself or, when it is inactive, on a shared host
 * object. A persistent sound takes over the shared source and leaves it to be destroyed after the
 * clip ends, so later sounds get a fresh source.
 */
namespace UIExtensions
{
    using UnityEngine;

    /// <summary>
    /// Attach this script to any collider GameObject to play the specified sound when its event is triggered.
    /// However IMPORTANT: you need to add a Box Collider for Elements don't know OnHover and OnPress ... Like Image , Sprite or Label , ...
    /// </summary>
    public class UIPlaySoundWithVolume : MonoBehaviour
    {
        public enum Trigger
        {
            OnClick,
            OnMouseOver,
            OnMouseOut,
            OnPress,
            OnRelease,
            Custom,
            OnEnable,
            OnDisable,
            OnPanelGetFocus,
            OnPanelLostFocus
        }

        public AudioClip audioClip;
        public Trigger trigger = Trigger.OnClick;


        [Range(0f, 1f)]
        public float volume = 1f;

        [Range(0f, 2f)]
        public float pitch = 1f;

        public float delay = 0;
        public bool persistant = false;// Some Sounds are longer and we need it to be not suddeny stopped after the Ui or the panel is disabled.

        /// <summary>
        /// Shared by hover and press tracking to drop repeated events with the same state; it is
        /// only updated for the OnMouseOver and OnPress triggers.
        /// </summary>
        protected bool mIsOver = false;

        protected bool canPlay
        {
            get
            {
                return true;
            }
        }

        void OnEnable()
        {
            if (trigger == Trigger.OnEnable)
            {
                Play();
            }
        }

        void OnDisable()
        {
            if (trigger == Trigger.OnDisable)
            {
                Play();
            }
        }


        void OnHover(bool isOver)
        {
            if (trigger == Trigger.OnMouseOver)
            {
                // Deduplication applies only in OnMouseOver mode, so a repeated hover-in does not
                // replay the sound.
                if (mIsOver == isOver) return;
                mIsOver = isOver;
            }

            if (canPlay)
            {
                if (isOver && trigger == Trigger.OnMouseOver) Play();
                if (!isOver && trigger == Trigger.OnMouseOut) Play();
            }
        }

        void OnPress(bool isPressed)
        {
            if (trigger == Trigger.OnPress)
            {
                // With OnPress, a second press without a release is ignored; OnRelease has no such
                // check and plays on every release.
                if (mIsOver == isPressed) return;
                mIsOver = isPressed;
            }

            if (canPlay)
            {
                if (isPressed && trigger == Trigger.OnPress) Play();
                else if (!isPressed && trigger == Trigger.OnRelease) Play();
            }
        }

        void OnClick() { if (canPlay && trigger == Trigger.OnClick) Play(); }

        void OnSelect(bool isSelected)
        {
            // Deselection, or selection under a controller, is treated as hover out or hover in,
            // so controller navigation can fire the mouse-over sounds.
            if (canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
                OnHover(isSelected);
        }

        void OnPanelGetFocus()
        {
            if (canPlay && trigger == Trigger.OnPanelGetFocus) Play();
        }
        void OnPanelLostFocus()
        {
            if (canPlay && trigger == Trigger.OnPanelLostFocus) Play();
        }

        /// <summary>
        /// Created lazily by InitSource, shared by all instances, and set back to null after a
        /// persistent play.
        /// </summary>
        static AudioSource UISource = null;

        /// <summary>
        /// Active object kept across scene loads that runs delayed sounds for inactive instances.
        /// </summary>
        static UIPlaySoundWithVolume delayHost = null;

        public void Play()
        {
            if (audioClip != null)
            {
                // Coroutines need an active object, so an inactive instance hands the delay to a
                // host created the first time one is needed. The iterator still reads this
                // instance's clip and settings.
                if (delay > 0)
                {
                    if (isActiveAndEnabled)
                        StartCoroutine(PlayWithDelay());
                    else
                    {
                        if (delayHost == null)
                        {
                            GameObject hostGo = new GameObject("UISoundDelayHost");
                            DontDestroyOnLoad(hostGo);
                            delayHost = hostGo.AddComponent<UIPlaySoundWithVolume>();
                        }
                        delayHost.StartCoroutine(PlayWithDelay());
                    }
                }
                else
                {
                    if (UISource == null)
                        InitSource();
                    // Pitch is set on the shared source on every play, so the most recent caller's
                    // pitch applies to that source.
                    UISource.pitch = pitch;
                    if (persistant)
                    {
                        UISource.clip = audioClip;
                        // Example: a volume of 0.5 with a SoundLevel of 0.8 plays at 0.4.
                        UISource.volume = volume * GameSettings.Instance.data.SoundLevel;
                        UISource.Play();
                        // The source is destroyed 0.1s after the clip's length and dropped from
                        // the static, so the next sound builds a new source and does not cut this
                        // clip off.
                        Destroy(UISource.gameObject, audioClip.length + .1f);
                        UISource = null;
                    }
                    else
                        UISource.PlayOneShot(audioClip, volume * GameSettings.Instance.data.SoundLevel);
                }
            }
        }

        /// <summary>
        /// A spatialBlend of 0 makes the source fully 2D, so UI sounds ignore listener position;
        /// the object also survives scene loads.
        /// </summary>
        GameObject InitSource()
        {
            GameObject go = new GameObject("UISoundSource");
            UISource = go.AddComponent<AudioSource>();
            UISource.playOnAwake = false;
            UISource.bypassReverbZones = true;
            UISource.spatialBlend = 0;
            DontDestroyOnLoad(go);
            return go;
        }


        public System.Collections.IEnumerator PlayWithDelay(float d = 0)
        {
            // A d of 0 means the field delay is used. Time is counted unscaled, so the delay still
            // elapses while Time.timeScale is 0.
            if (d == 0) d = delay;
            while (d > 0)
            {
                d -= Time.unscaledDeltaTime;
                yield return null;
            }
            if (UISource == null)
                InitSource();
            UISource.pitch = pitch;
            if (persistant)
            {
                UISource.clip = audioClip;
                UISource.volume = volume * GameSettings.Instance.data.SoundLevel;
                UISource.Play();
                Destroy(UISource.gameObject, audioClip.length + .1f);
                UISource = null;
            }
            else
                UISource.PlayOneShot(audioClip, volume * GameSettings.Instance.data.SoundLevel);
        }
    }
}
