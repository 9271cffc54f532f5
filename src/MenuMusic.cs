/*
 * Assigns the menu clip to the audio source and starts it once when the scene begins.
 */
using UnityEngine;

public class MenuMusic : MonoBehaviour
{
    public AudioSource m_AudioPlayer;
    public AudioClip m_MenuMusic;

    void Start()
    {
        m_AudioPlayer.clip = m_MenuMusic;
        m_AudioPlayer.Play();
    }

    void Update()
    {
    }
}
