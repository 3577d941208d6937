/*
 * Wraps a set of audio clips with settings for a 3D AudioSource that is created on first use on
 * the owning GameObject. InitializeEzSound must run before any sound is played (for example in
 * Awake): it finds a MonoBehaviour's public EzSound and EzSound[] fields by reflection, binds each
 * to that behaviour's GameObject and preloads the first clip. Reading Source before binding throws
 * once and returns null on later reads.
 */
using System;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EzSound
{
    public AudioClip[] clips;
    [HideInInspector, NonSerialized]
    public GameObject myGameObject;
    /// <summary>
    /// A zero in this or the two range fields leaves the AudioSource's own default in place; only
    /// non-zero values are applied when the source is created.
    /// </summary>
    public float Volume = 0;//Default is 1
    public float MinRange = 0;//Default is 1
    public float MaxRange = 0;//Default is 500
    public AudioRolloffMode rollofMode = AudioRolloffMode.Logarithmic;//Default is "Logarithmic"
    /// <summary>
    /// Set by the first unbound Source read and never cleared, so later reads return null instead
    /// of throwing again.
    /// </summary>
    bool HasError = false;
    AudioSource m_source;
    public AudioSource Source
    {
        get
        {
            if (HasError)
                return null;

            if (myGameObject != null)
            {
                if (m_source == null)
                {

                    // The source is built only once, so the settings below are read at that
                    // moment; changing them afterwards does not affect an existing source.
                    m_source = myGameObject.AddComponent<AudioSource>();
                    m_source.playOnAwake = false;
                    m_source.spatialBlend = 1f;//For Makeing sounds 3D
                    m_source.rolloffMode = rollofMode;
                    m_source.playOnAwake = false;
                    if (Volume != 0)
                        m_source.volume = Volume;
                    if (MinRange != 0)
                        m_source.minDistance = MinRange;
                    if (MaxRange != 0)
                        m_source.maxDistance = MaxRange;
                }
                return m_source;
            }
            else
            {
                HasError = true;
                throw new Exception("EzSound Not Initialized. plz add 'this.InitializeEzSound();' on Awake");
            }

        }
        set { m_source = value; }
    }

    public void PlayARandomClip()
    {
        if (clips.Length > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so with 3 clips the index
            // is 0, 1 or 2.
            Source.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
            Source.Play();
        }
    }

    /// <summary>
    /// index is not range-checked; a value outside 0 to clips.Length - 1 makes the array access
    /// throw.
    /// </summary>
    public void Play(int index)
    {

        Source.clip = clips[index];
        Source.Play();
    }
}

public static class EzSoundMonoBehaviourExtender
{
    /// <summary>
    /// Only public instance fields are scanned, so non-public EzSound fields stay unbound. Reading
    /// Source here creates the AudioSource immediately for every sound that has at least one clip.
    /// </summary>
    public static void InitializeEzSound(this MonoBehaviour myMonoBehaviour)
    {
        var tmpType = myMonoBehaviour.GetType();
        FieldInfo[] fieldInfos;
        fieldInfos = tmpType.GetFields(BindingFlags.Public | BindingFlags.Instance);

        foreach (var item in fieldInfos)
        {
            if (item.FieldType == typeof(EzSound))
            {
                EzSound mSound = (EzSound)item.GetValue(myMonoBehaviour);
                mSound.myGameObject = myMonoBehaviour.gameObject;
                if (mSound.clips.Length > 0)
                    mSound.Source.clip = mSound.clips[0];
            }
            else if (item.FieldType == typeof(EzSound[]))
            {
                EzSound[] soundsList = (EzSound[])item.GetValue(myMonoBehaviour);
                foreach (EzSound mSound in soundsList)
                {
                    mSound.myGameObject = myMonoBehaviour.gameObject;
                    if (mSound.clips.Length > 0)
                        mSound.Source.clip = mSound.clips[0];
                }
            }
        }
    }
}
